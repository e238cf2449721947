#!/usr/bin/env bash
# Installs PostgreSQL 15 if missing, starts the cluster "15 main", and creates a fresh
# database "calvara" (role calvara/calvara) from db/schema.sql.
# Prints "started" on its last line when it started the cluster itself.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v pg_ctlcluster >/dev/null; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
pg_lsclusters -h | grep -q '^15 *main' || pg_createcluster 15 main >/dev/null
started=""
if ! pg_lsclusters -h | grep -q '^15 *main .*online'; then
    # A postmaster killed outright leaves its socket lock, and may linger as a zombie; clear that lock.
    lock=/var/run/postgresql/.s.PGSQL.5432.lock
    pid=$(head -n 1 "$lock" 2>/dev/null || true)
    if [ -n "$pid" ] && ! ps -o stat= -p "$pid" | grep -qv Z; then rm -f "$lock"; fi
    pg_ctlcluster 15 main start
    started="started"
fi
psql_pg() { su postgres -c "psql -q -v ON_ERROR_STOP=1 $*"; }
psql_pg "-c \"drop database if exists calvara\""
psql_pg "-c \"drop role if exists calvara\""
psql_pg "-c \"create role calvara login password 'calvara'\""
psql_pg "-c \"create database calvara owner calvara\""
PGPASSWORD=calvara psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U calvara -d calvara -f schema.sql >/dev/null
echo "$started"
