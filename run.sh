#!/usr/bin/env bash
# ./run.sh test   builds everything and runs all tests
# ./run.sh start  starts the TestService host (Ctrl+C stops it)
# Either way it first starts a PostgreSQL 15 cluster of its own (in a temporary folder, on
# 127.0.0.1:$PGPORT), loads db/ and starts the SQL Server stand-in (stubs/SqlServer) on
# 127.0.0.1:$SQLSERVER_PORT; it stops them all when it ends.
set -euo pipefail
cd "$(dirname "$0")"
mode=${1:?usage: ./run.sh test|start}
export PGHOST=127.0.0.1 PGPORT=${PGPORT:-55432} PGUSER=postgres SQLSERVER_PORT=${SQLSERVER_PORT:-1433}
export STANDIN_PG="Host=$PGHOST;Port=$PGPORT;Username=postgres"
pgbin=/usr/lib/postgresql/15/bin
pgdata=$(mktemp -d /tmp/testservice-pg.XXXXXX)
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
[ "$(id -u)" = 0 ] && chown postgres "$pgdata"
standin= host=
stop() {
  for pid in $host $standin; do kill "$pid" 2>/dev/null || true; done
  as_postgres "$pgbin/pg_ctl" -D "$pgdata" -m fast stop >/dev/null 2>&1 || true
  rm -rf "$pgdata"
}
trap stop EXIT
trap 'exit 130' INT TERM

as_postgres "$pgbin/initdb" -D "$pgdata" -U postgres -A trust >/dev/null
as_postgres "$pgbin/pg_ctl" -D "$pgdata" -l "$pgdata/log" -w \
  -o "-p $PGPORT -k $pgdata -c listen_addresses=127.0.0.1" start >/dev/null
for db in TestServiceDB LogDB; do
  createdb "$db"
  psql -q -v ON_ERROR_STOP=1 -d "$db" -f "db/$db.sql"
done

dotnet build TestService.slnx -v q -nologo
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll &
standin=$!
for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$SQLSERVER_PORT") 2>/dev/null && break; sleep 0.2; done

case "$mode" in
  test) dotnet test tests/Tests.csproj --no-build ;;
  start) mono VELMEDOR.TestService.Host/bin/Debug/net48/VELMEDOR.TestService.Host.exe & host=$!; wait "$host" ;;
  *) echo "usage: ./run.sh test|start" >&2; exit 2 ;;
esac
