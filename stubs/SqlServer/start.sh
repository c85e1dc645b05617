#!/bin/bash
# Starts the replacement of the company's SQL Server: the local PostgreSQL cluster (Debian's
# postgresql package) with the login `warehouse` (password `warehouse`) and the database `warehouse`
# built from schema.sql. Runs as root; installs nothing; quiet and idempotent.
set -e
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
port=5432

command -v pg_lsclusters >/dev/null || { echo "start.sh: PostgreSQL is missing (apt-get install -y postgresql)" >&2; exit 1; }

as_postgres() { (cd / && runuser -u postgres -- "$@"); }
sql() { as_postgres psql -p "$port" -X -q -tA -v ON_ERROR_STOP=1 "$@"; }

# The cluster on the port the app reaches (SQL Server's host name with no port gives 5432).
cluster=$(pg_lsclusters -h | awk -v p="$port" '$3 == p { print $1, $2, $4; exit }')
if [ -z "$cluster" ]; then
    version=$(ls /usr/lib/postgresql | sort -V | tail -1)
    name=main
    [ -d "/etc/postgresql/$version/main" ] && name=warehouse
    pg_createcluster -p "$port" "$version" "$name" >/dev/null
    cluster="$version $name down"
fi
read -r version name status <<< "$cluster"

if [ "$status" != online ]; then
    pg_ctlcluster "$version" "$name" start
fi
for _ in $(seq 1 60); do
    pg_isready -q -h 127.0.0.1 -p "$port" && break
    sleep 0.5
done
pg_isready -q -h 127.0.0.1 -p "$port" || { echo "start.sh: PostgreSQL does not answer on 127.0.0.1:$port" >&2; exit 1; }

# Password logins for warehouse over TCP, ahead of any other rule of pg_hba.conf.
hba=$(sql -c "SHOW hba_file")
if ! grep -qE '^host\s+warehouse\s+warehouse\s+127\.0\.0\.1/32\s+scram-sha-256' "$hba"; then
    tmp=$(mktemp)
    { printf 'host    warehouse    warehouse    127.0.0.1/32    scram-sha-256\n'
      printf 'host    warehouse    warehouse    ::1/128         scram-sha-256\n'
      cat "$hba"; } > "$tmp"
    cat "$tmp" > "$hba"
    rm -f "$tmp"
    sql -c "SELECT pg_reload_conf()" >/dev/null
fi

if [ "$(sql -c "SELECT 1 FROM pg_roles WHERE rolname = 'warehouse'")" != 1 ]; then
    sql -c "SET password_encryption = 'scram-sha-256'; CREATE ROLE warehouse LOGIN PASSWORD 'warehouse'"
fi
if [ "$(sql -c "SELECT 1 FROM pg_database WHERE datname = 'warehouse'")" != 1 ]; then
    sql -c "CREATE DATABASE warehouse OWNER warehouse ENCODING 'UTF8' LC_COLLATE 'C' LC_CTYPE 'C' TEMPLATE template0"
fi

# The schema, applied as its owner over TCP, which also proves the password login works.
PGPASSWORD=warehouse PGOPTIONS='-c client_min_messages=warning' \
    psql -h 127.0.0.1 -p "$port" -U warehouse -d warehouse -X -q -v ON_ERROR_STOP=1 -f "$here/schema.sql" >/dev/null
