#!/usr/bin/env bash
# Makes the local PostgreSQL ready for the service and its tests: installs Debian's package when it
# is missing, starts the cluster, and creates the role and databases named in src/appsettings.json
# (synergy_task) and used by the tests (synergy_task_tests). Run as root; safe to run again.
set -euo pipefail

DB_USER=synergy
DB_PASSWORD=synergy

if ! command -v pg_lsclusters >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi

read -r version cluster _ < <(pg_lsclusters -h | head -n 1) || true
if [ -z "${version:-}" ]; then
    version=$(ls /usr/lib/postgresql | sort -V | tail -n 1)
    cluster=main
    pg_createcluster "$version" "$cluster"
fi
pg_ctlcluster "$version" "$cluster" status >/dev/null || pg_ctlcluster "$version" "$cluster" start

as_postgres() { runuser -u postgres -- "$@"; }

as_postgres psql -q -v ON_ERROR_STOP=1 -v name="$DB_USER" -v pw="$DB_PASSWORD" <<'SQL'
SELECT NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'name') AS missing \gset
\if :missing
CREATE ROLE :"name" LOGIN;
\endif
ALTER ROLE :"name" PASSWORD :'pw';
SQL

for db in synergy_task synergy_task_tests; do
    as_postgres psql -q -v ON_ERROR_STOP=1 -v name="$DB_USER" -v db="$db" <<'SQL'
SELECT NOT EXISTS (SELECT 1 FROM pg_database WHERE datname = :'db') AS missing \gset
\if :missing
CREATE DATABASE :"db" OWNER :"name";
\endif
SQL
done

echo "PostgreSQL $version/$cluster is ready: role $DB_USER, databases synergy_task and synergy_task_tests"
