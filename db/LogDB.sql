-- LogDB for PostgreSQL 15: the log that LogManager writes through the InsertLog procedure
-- (run through the SQL Server stand-in).

CREATE TABLE "Logs" (
  "Id" bigserial PRIMARY KEY,
  "Date" timestamp NOT NULL DEFAULT now(),
  "Type" text NOT NULL,
  "Message" text NOT NULL
);

CREATE FUNCTION "InsertLog"("Message" text, "Type" text) RETURNS SETOF bigint LANGUAGE sql AS $$
  INSERT INTO "Logs" ("Message", "Type") VALUES ($1, $2) RETURNING "Id" $$;
