#!/usr/bin/env bash
# Starts the stand-in for the ERP's Oracle database: Debian's PostgreSQL 15 on localhost, port 55432,
# data in /tmp/wpfexcelreport-pg, database intex loaded from schema.sql. A second run finds it ready.
set -euo pipefail
bin=/usr/lib/postgresql/15/bin
data=/tmp/wpfexcelreport-pg
port=55432
here=$(cd "$(dirname "$0")" && pwd)
# initdb refuses root: run the server as the postgres user then
as_owner() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if [ ! -s "$data/PG_VERSION" ]; then
  mkdir -p "$data"
  [ "$(id -u)" != 0 ] || chown postgres: "$data"
  as_owner "$bin/initdb" -D "$data" -U postgres -A trust -E UTF8 --locale=C >/dev/null
fi
if ! as_owner "$bin/pg_ctl" -D "$data" status >/dev/null; then
  as_owner "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
    -o "-p $port -k /tmp -c listen_addresses=localhost" start >/dev/null
fi
if ! psql -h localhost -p $port -U postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'intex'" | grep -q 1; then
  psql -h localhost -p $port -U postgres -qc "CREATE DATABASE intex"
  psql -h localhost -p $port -U postgres -d intex -q -v ON_ERROR_STOP=1 -1 -f "$here/schema.sql" \
    || { psql -h localhost -p $port -U postgres -qc "DROP DATABASE intex"; exit 1; }
fi
echo "stand-in database ready on localhost:$port"
