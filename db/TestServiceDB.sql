-- TestServiceDB for PostgreSQL 15: the tables of the TestService data model, columns named like the
-- model's properties, and one function per stored procedure (run through the SQL Server stand-in).
-- Output parameters are INOUT parameters; a filter's rows come in a refcursor beside "TotalRows".
-- A parameter that is not sent keeps its default (NULL), which a filter reads as "any".

CREATE SEQUENCE "RowVersions";

CREATE TABLE "Countries" (
  "Code" text PRIMARY KEY,
  "Name" text NOT NULL
);

INSERT INTO "Countries" ("Code", "Name") VALUES
  ('DE', 'Germany'), ('GB', 'United Kingdom'), ('TR', 'Turkey'), ('US', 'United States');

CREATE TABLE "Customers" (
  "Id" bigserial PRIMARY KEY,
  "Name" text NOT NULL UNIQUE,
  "AddressLine1" text,
  "AddressLine2" text,
  "City" text,
  "State" text,
  "ZipCode" text,
  "CountryCode" text REFERENCES "Countries",
  "ContactName" text,
  "ContactEmail" text,
  "ContactPhone" text,
  "Size" text NOT NULL DEFAULT 'None',
  "RowVersion" bytea NOT NULL DEFAULT int8send(nextval('"RowVersions"'))
);

CREATE TABLE "Merchants" (
  "Id" bigserial PRIMARY KEY,
  "Name" text NOT NULL,
  "Code" text NOT NULL UNIQUE,
  "Type" smallint NOT NULL DEFAULT 0,
  "CanProcessSale" boolean,
  "CanProcessCredit" boolean,
  "CustomerId" bigint NOT NULL REFERENCES "Customers",
  "RowVersion" bytea NOT NULL DEFAULT int8send(nextval('"RowVersions"'))
);

CREATE TABLE "Terminals" (
  "Id" bigserial PRIMARY KEY,
  "Code" text NOT NULL UNIQUE,
  "CanProcessSale" boolean,
  "CanProcessCredit" boolean,
  "MerchantId" bigint NOT NULL REFERENCES "Merchants",
  "RowVersion" bytea NOT NULL DEFAULT int8send(nextval('"RowVersions"'))
);

CREATE TABLE "Transactions" (
  "Id" bigserial PRIMARY KEY,
  "ReferenceId" bigint,
  "Type" smallint NOT NULL,
  "CardNumber" text,
  "CardHolder" text,
  "Amount" numeric(18, 2),
  "RequestDate" timestamp,
  "ResponseDate" timestamp,
  "IsApproved" boolean,
  "ResponseCode" text,
  "CustomerId" bigint REFERENCES "Customers",
  "MerchantId" bigint REFERENCES "Merchants",
  "TerminalId" bigint REFERENCES "Terminals",
  "RowVersion" bytea NOT NULL DEFAULT int8send(nextval('"RowVersions"'))
);

-- Countries

CREATE FUNCTION "GetCountriesList"() RETURNS SETOF "Countries" LANGUAGE sql AS $$
  SELECT * FROM "Countries" ORDER BY "Code" $$;

-- Customers

CREATE FUNCTION "GetCustomer"("Id" bigint) RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
DECLARE customer refcursor; merchants refcursor;
BEGIN
  OPEN customer FOR SELECT * FROM "Customers" c WHERE c."Id" = $1;
  RETURN NEXT customer;
  OPEN merchants FOR SELECT * FROM "Merchants" m WHERE m."CustomerId" = $1 ORDER BY m."Id";
  RETURN NEXT merchants;
END $$;

CREATE FUNCTION "GetCustomerByName"("Name" text) RETURNS SETOF "Customers" LANGUAGE sql AS $$
  SELECT * FROM "Customers" WHERE "Name" = $1 $$;

CREATE FUNCTION "GetCustomersList"() RETURNS SETOF "Customers" LANGUAGE sql AS $$
  SELECT * FROM "Customers" ORDER BY "Id" $$;

-- The customers that a CustomerFilter's criteria match; "Type" is CustomerFilter.Type, the
-- CustomerSize value (0 None, 1 Small, 2 Medium, 3 Large).
CREATE FUNCTION "CustomersByFilter"("Id" bigint, "Name" text, "Type" int, "City" text,
  "State" text, "CountryCode" text, "ContactName" text) RETURNS SETOF "Customers" LANGUAGE sql AS $$
  SELECT * FROM "Customers"
  WHERE ($1 IS NULL OR "Id" = $1) AND ($2 IS NULL OR "Name" = $2)
    AND ($3 IS NULL OR "Size" = (ARRAY['None', 'Small', 'Medium', 'Large'])[$3 + 1])
    AND ($4 IS NULL OR "City" = $4) AND ($5 IS NULL OR "State" = $5)
    AND ($6 IS NULL OR "CountryCode" = $6) AND ($7 IS NULL OR "ContactName" = $7) $$;

CREATE FUNCTION "GetCustomersListByFilter"("Id" bigint DEFAULT NULL, "Name" text DEFAULT NULL,
  "Type" int DEFAULT NULL, "City" text DEFAULT NULL, "State" text DEFAULT NULL,
  "CountryCode" text DEFAULT NULL, "ContactName" text DEFAULT NULL, "PageIndex" int DEFAULT NULL,
  "PageSize" int DEFAULT NULL, "OrderBy" text DEFAULT NULL)
RETURNS TABLE("TotalRows" int, "Rows" refcursor) LANGUAGE plpgsql AS $$
BEGIN
  SELECT count(*) INTO "TotalRows" FROM "CustomersByFilter"($1, $2, $3, $4, $5, $6, $7);
  OPEN "Rows" FOR SELECT * FROM "CustomersByFilter"($1, $2, $3, $4, $5, $6, $7) c
  ORDER BY CASE WHEN $10 = 'Name' THEN c."Name" END, c."Id"
  OFFSET coalesce($8, 0) * coalesce($9, 0) LIMIT $9;
  RETURN NEXT;
END $$;

CREATE FUNCTION "InsertCustomer"(INOUT "Id" bigint, "Name" text DEFAULT NULL,
  "AddressLine1" text DEFAULT NULL, "AddressLine2" text DEFAULT NULL, "City" text DEFAULT NULL,
  "State" text DEFAULT NULL, "ZipCode" text DEFAULT NULL, "CountryCode" text DEFAULT NULL,
  "ContactName" text DEFAULT NULL, "ContactEmail" text DEFAULT NULL, "ContactPhone" text DEFAULT NULL,
  "Size" text DEFAULT 'None', INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  INSERT INTO "Customers" ("Name", "AddressLine1", "AddressLine2", "City", "State", "ZipCode",
    "CountryCode", "ContactName", "ContactEmail", "ContactPhone", "Size")
  VALUES ($2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12)
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "UpdateCustomer"(INOUT "Id" bigint, "Name" text DEFAULT NULL,
  "AddressLine1" text DEFAULT NULL, "AddressLine2" text DEFAULT NULL, "City" text DEFAULT NULL,
  "State" text DEFAULT NULL, "ZipCode" text DEFAULT NULL, "CountryCode" text DEFAULT NULL,
  "ContactName" text DEFAULT NULL, "ContactEmail" text DEFAULT NULL, "ContactPhone" text DEFAULT NULL,
  "Size" text DEFAULT 'None', INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  UPDATE "Customers" SET "Name" = $2, "AddressLine1" = $3, "AddressLine2" = $4, "City" = $5,
    "State" = $6, "ZipCode" = $7, "CountryCode" = $8, "ContactName" = $9, "ContactEmail" = $10,
    "ContactPhone" = $11, "Size" = $12, "RowVersion" = int8send(nextval('"RowVersions"'))
  WHERE "Id" = $1 AND "RowVersion" = $13
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "DeleteCustomer"("Id" bigint) RETURNS SETOF bigint LANGUAGE sql AS $$
  DELETE FROM "Customers" WHERE "Id" = $1 RETURNING "Id" $$;

-- The ids come as one comma-separated text, e.g. '3,7,12', in the unnamed parameter that
-- SqlClient names @Parameter1.
CREATE FUNCTION "DeleteCustomersList"("Parameter1" text) RETURNS SETOF bigint LANGUAGE sql AS $$
  DELETE FROM "Customers" WHERE "Id" = ANY (string_to_array($1, ',')::bigint[]) RETURNING "Id" $$;

-- Merchants

CREATE FUNCTION "GetMerchant"("Id" bigint) RETURNS SETOF "Merchants" LANGUAGE sql AS $$
  SELECT * FROM "Merchants" WHERE "Id" = $1 $$;

CREATE FUNCTION "GetMerchantByName"("Name" text) RETURNS SETOF "Merchants" LANGUAGE sql AS $$
  SELECT * FROM "Merchants" WHERE "Name" = $1 ORDER BY "Id" $$;

CREATE FUNCTION "GetMerchantByCode"("Code" text) RETURNS SETOF "Merchants" LANGUAGE sql AS $$
  SELECT * FROM "Merchants" WHERE "Code" = $1 $$;

CREATE FUNCTION "GetMerchantsList"() RETURNS SETOF "Merchants" LANGUAGE sql AS $$
  SELECT * FROM "Merchants" ORDER BY "Id" $$;

-- The merchants that a MerchantFilter's criteria match; its Id is a plain long, always sent:
-- 0 means any.
CREATE FUNCTION "MerchantsByFilter"("Id" bigint, "Name" text, "Type" int, "CanProcessSale" boolean,
  "CanProcessCredit" boolean, "CustomerId" bigint) RETURNS SETOF "Merchants" LANGUAGE sql AS $$
  SELECT * FROM "Merchants"
  WHERE (coalesce($1, 0) = 0 OR "Id" = $1) AND ($2 IS NULL OR "Name" = $2)
    AND ($3 IS NULL OR "Type" = $3) AND ($4 IS NULL OR "CanProcessSale" = $4)
    AND ($5 IS NULL OR "CanProcessCredit" = $5) AND ($6 IS NULL OR "CustomerId" = $6) $$;

CREATE FUNCTION "GetMerchantsListByFilter"("Id" bigint DEFAULT NULL, "Name" text DEFAULT NULL,
  "Type" int DEFAULT NULL, "CanProcessSale" boolean DEFAULT NULL, "CanProcessCredit" boolean DEFAULT NULL,
  "CustomerId" bigint DEFAULT NULL, "PageIndex" int DEFAULT NULL, "PageSize" int DEFAULT NULL,
  "OrderBy" text DEFAULT NULL)
RETURNS TABLE("TotalRows" int, "Rows" refcursor) LANGUAGE plpgsql AS $$
BEGIN
  SELECT count(*) INTO "TotalRows" FROM "MerchantsByFilter"($1, $2, $3, $4, $5, $6);
  OPEN "Rows" FOR SELECT * FROM "MerchantsByFilter"($1, $2, $3, $4, $5, $6) m
  ORDER BY CASE WHEN $9 = 'Name' THEN m."Name" END, m."Id"
  OFFSET coalesce($7, 0) * coalesce($8, 0) LIMIT $8;
  RETURN NEXT;
END $$;

CREATE FUNCTION "InsertMerchant"(INOUT "Id" bigint, "Name" text DEFAULT NULL, "Code" text DEFAULT NULL,
  "Type" int DEFAULT 0, "CanProcessSale" boolean DEFAULT NULL, "CanProcessCredit" boolean DEFAULT NULL,
  "CustomerId" bigint DEFAULT NULL, INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  INSERT INTO "Merchants" ("Name", "Code", "Type", "CanProcessSale", "CanProcessCredit", "CustomerId")
  VALUES ($2, $3, $4, $5, $6, $7)
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "UpdateMerchant"(INOUT "Id" bigint, "Name" text DEFAULT NULL, "Code" text DEFAULT NULL,
  "Type" int DEFAULT 0, "CanProcessSale" boolean DEFAULT NULL, "CanProcessCredit" boolean DEFAULT NULL,
  "CustomerId" bigint DEFAULT NULL, INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  UPDATE "Merchants" SET "Name" = $2, "Code" = $3, "Type" = $4, "CanProcessSale" = $5,
    "CanProcessCredit" = $6, "CustomerId" = $7, "RowVersion" = int8send(nextval('"RowVersions"'))
  WHERE "Id" = $1 AND "RowVersion" = $8
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "DeleteMerchant"("Id" bigint) RETURNS SETOF bigint LANGUAGE sql AS $$
  DELETE FROM "Merchants" WHERE "Id" = $1 RETURNING "Id" $$;

-- Terminals

CREATE FUNCTION "GetTerminalByCode"("Code" text) RETURNS SETOF "Terminals" LANGUAGE sql AS $$
  SELECT * FROM "Terminals" WHERE "Code" = $1 $$;

CREATE FUNCTION "GetTerminalsList"() RETURNS SETOF "Terminals" LANGUAGE sql AS $$
  SELECT * FROM "Terminals" ORDER BY "Id" $$;

CREATE FUNCTION "GetTerminalsListByMerchantCode"("MerchantCode" text) RETURNS SETOF "Terminals" LANGUAGE sql AS $$
  SELECT t.* FROM "Terminals" t JOIN "Merchants" m ON m."Id" = t."MerchantId"
  WHERE m."Code" = $1 ORDER BY t."Id" $$;

CREATE FUNCTION "InsertTerminal"(INOUT "Id" bigint, "Code" text DEFAULT NULL,
  "CanProcessSale" boolean DEFAULT NULL, "CanProcessCredit" boolean DEFAULT NULL,
  "MerchantId" bigint DEFAULT NULL, INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  INSERT INTO "Terminals" ("Code", "CanProcessSale", "CanProcessCredit", "MerchantId")
  VALUES ($2, $3, $4, $5)
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "UpdateTerminal"(INOUT "Id" bigint, "Code" text DEFAULT NULL,
  "CanProcessSale" boolean DEFAULT NULL, "CanProcessCredit" boolean DEFAULT NULL,
  "MerchantId" bigint DEFAULT NULL, INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  UPDATE "Terminals" SET "Code" = $2, "CanProcessSale" = $3, "CanProcessCredit" = $4,
    "MerchantId" = $5, "RowVersion" = int8send(nextval('"RowVersions"'))
  WHERE "Id" = $1 AND "RowVersion" = $6
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "DeleteTerminal"("Id" bigint) RETURNS SETOF bigint LANGUAGE sql AS $$
  DELETE FROM "Terminals" WHERE "Id" = $1 RETURNING "Id" $$;

-- Transactions

CREATE FUNCTION "GetTransaction"("Id" bigint) RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "Transactions" WHERE "Id" = $1 $$;

CREATE FUNCTION "GetTransactionsListByReferenceId"("ReferenceId" bigint) RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "Transactions" WHERE "ReferenceId" = $1 ORDER BY "Id" $$;

CREATE FUNCTION "GetTransactionsListByMerchantId"("MerchantId" bigint) RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "Transactions" WHERE "MerchantId" = $1 ORDER BY "Id" $$;

-- The merchant's transactions with the given approval, type and request dates (from and to
-- included); a criterion not sent means any.
CREATE FUNCTION "TransactionsListBy"(approved boolean, "MerchantId" bigint, "Type" int,
  "DateFrom" timestamp, "DateTo" timestamp) RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "Transactions"
  WHERE "IsApproved" = $1 AND "MerchantId" = $2 AND ($3 IS NULL OR "Type" = $3)
    AND ($4 IS NULL OR "RequestDate" >= $4) AND ($5 IS NULL OR "RequestDate" <= $5)
  ORDER BY "Id" $$;

CREATE FUNCTION "GetApprovedTransactionsListBy"("MerchantId" bigint, "Type" int DEFAULT NULL,
  "DateFrom" timestamp DEFAULT NULL, "DateTo" timestamp DEFAULT NULL)
RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "TransactionsListBy"(true, $1, $2, $3, $4) $$;

CREATE FUNCTION "GetDisapprovedTransactionsListBy"("MerchantId" bigint, "Type" int DEFAULT NULL,
  "DateFrom" timestamp DEFAULT NULL, "DateTo" timestamp DEFAULT NULL)
RETURNS SETOF "Transactions" LANGUAGE sql AS $$
  SELECT * FROM "TransactionsListBy"(false, $1, $2, $3, $4) $$;

CREATE FUNCTION "InsertTransaction"(INOUT "Id" bigint, "ReferenceId" bigint DEFAULT NULL,
  "Type" int DEFAULT NULL, "CardNumber" text DEFAULT NULL, "CardHolder" text DEFAULT NULL,
  "Amount" numeric DEFAULT NULL, "RequestDate" timestamp DEFAULT NULL,
  "ResponseDate" timestamp DEFAULT NULL, "IsApproved" boolean DEFAULT NULL,
  "ResponseCode" text DEFAULT NULL, "CustomerId" bigint DEFAULT NULL,
  "MerchantId" bigint DEFAULT NULL, "TerminalId" bigint DEFAULT NULL,
  INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  INSERT INTO "Transactions" ("ReferenceId", "Type", "CardNumber", "CardHolder", "Amount",
    "RequestDate", "ResponseDate", "IsApproved", "ResponseCode", "CustomerId", "MerchantId", "TerminalId")
  VALUES ($2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13)
  RETURNING "Id", "RowVersion" $$;

CREATE FUNCTION "UpdateTransaction"(INOUT "Id" bigint, "ReferenceId" bigint DEFAULT NULL,
  "Type" int DEFAULT NULL, "CardNumber" text DEFAULT NULL, "CardHolder" text DEFAULT NULL,
  "Amount" numeric DEFAULT NULL, "RequestDate" timestamp DEFAULT NULL,
  "ResponseDate" timestamp DEFAULT NULL, "IsApproved" boolean DEFAULT NULL,
  "ResponseCode" text DEFAULT NULL, "CustomerId" bigint DEFAULT NULL,
  "MerchantId" bigint DEFAULT NULL, "TerminalId" bigint DEFAULT NULL,
  INOUT "RowVersion" bytea DEFAULT NULL)
RETURNS SETOF record LANGUAGE sql AS $$
  UPDATE "Transactions" SET "ReferenceId" = $2, "Type" = $3, "CardNumber" = $4, "CardHolder" = $5,
    "Amount" = $6, "RequestDate" = $7, "ResponseDate" = $8, "IsApproved" = $9, "ResponseCode" = $10,
    "CustomerId" = $11, "MerchantId" = $12, "TerminalId" = $13,
    "RowVersion" = int8send(nextval('"RowVersions"'))
  WHERE "Id" = $1 AND "RowVersion" = $14
  RETURNING "Id", "RowVersion" $$;
