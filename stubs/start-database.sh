#!/usr/bin/env bash
# Stand-in for the Oracle server: makes a PostgreSQL 15 cluster (with orafce) in a folder of its
# own, starts it on 127.0.0.1, and creates the role and database that the tests and the example
# log in to, the stand-in's setup SQL (stubs/Oracle.ManagedDataAccess/setup.sql) and db/schema.sql.
# Settings: PGHOST, PGPORT (this machine), LD_PGDATA (the cluster's folder),
# LD_DATABASE, LD_USER, LD_PASSWORD (the Data Source, User Id and Password that callers use),
# LD_CLLVL_PASSWORD (the password of CLLVL, the user that reads the stored contract notes).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
: "${PGHOST:=127.0.0.1}" "${PGPORT:=55432}" "${LD_PGDATA:=/tmp/ldclasslibrary-pg}"
: "${LD_DATABASE:=ldora}" "${LD_USER:=ldbo}" "${LD_PASSWORD:=ldbo}" "${LD_CLLVL_PASSWORD:=cllvl}"
bin=/usr/lib/postgresql/15/bin
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if [ ! -f "$LD_PGDATA/PG_VERSION" ]; then
    mkdir -p "$LD_PGDATA"
    [ "$(id -u)" = 0 ] && chown postgres "$LD_PGDATA"
    as_pg "$bin/initdb" -D "$LD_PGDATA" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
fi
if ! as_pg "$bin/pg_ctl" -D "$LD_PGDATA" status >/dev/null 2>&1; then
    as_pg "$bin/pg_ctl" -D "$LD_PGDATA" -l "$LD_PGDATA/server.log" -w \
        -o "-c listen_addresses=$PGHOST -p $PGPORT -k $LD_PGDATA" start >/dev/null
fi
psql_admin() { PGOPTIONS="-c client_min_messages=warning" as_pg psql -h "$LD_PGDATA" -p "$PGPORT" -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
psql_admin -d postgres -c "drop database if exists $LD_DATABASE" \
    -c "drop role if exists $LD_USER" -c "drop role if exists cllvl" \
    -c "create role $LD_USER login superuser password '$LD_PASSWORD'" \
    -c "create role cllvl login password '$LD_CLLVL_PASSWORD'" \
    -c "create database $LD_DATABASE owner $LD_USER"
psql_admin -d "$LD_DATABASE" -c "create extension orafce" \
    -f "$here/Oracle.ManagedDataAccess/setup.sql" -f "$top/db/schema.sql" \
    -c "grant select on tblscannedimage to cllvl"
echo "database $LD_DATABASE ready on $PGHOST:$PGPORT"
