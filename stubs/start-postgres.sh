#!/usr/bin/env bash
# Stand-in for the Oracle report database: starts a local PostgreSQL 15 on loopback (Debian's package, installed
# where missing), creates the user and database that config/ConnectionInfo.json names, and loads schema.sql.
set -eu
P="$(cd "$(dirname "$0")/.." && pwd)/src/File_Upload_Tools/Report_Files_Uploader/Report_Definition_Uploader"
setting() { sed -n "s/.*\"$1\" *: *\"\([^\"]*\)\".*/\1/p" "$P/config/ConnectionInfo.json"; }
user=$(setting user) password=$(setting password) service=$(setting service)
host=${service%%:*} port=${service#*:} db=${service#*/}
port=${port%%/*}
as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }
as_postgres() { as_root runuser -u postgres -- "$@"; }

if ! pg_isready -q -h "$host" -p "$port"; then
  if [ ! -x /usr/lib/postgresql/15/bin/postgres ]; then
    as_root apt-get update -q
    as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql-15
  fi
  pg_lsclusters -h | grep -q '^15 main ' || as_root pg_createcluster -p "$port" 15 main
  pg_ctlcluster 15 main status >/dev/null || as_root pg_ctlcluster 15 main start
  for _ in $(seq 30); do pg_isready -q -h "$host" -p "$port" && break; sleep 1; done
fi

as_postgres psql -q -p "$port" -v ON_ERROR_STOP=1 <<SQL
SELECT 'CREATE ROLE $user LOGIN' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$user')\gexec
ALTER ROLE $user PASSWORD '$password';
SELECT 'CREATE DATABASE $db OWNER $user' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = '$db')\gexec
SQL
PGPASSWORD="$password" PGOPTIONS="-c client_min_messages=warning" psql -q -h "$host" -p "$port" -U "$user" -d "$db" -v ON_ERROR_STOP=1 -f "$P/schema.sql"
