#!/usr/bin/env bash
# start-database.sh: starts what the library needs in place of SQL Server, as root on Debian:
#   1. the PostgreSQL cluster (created if missing), the role "anchors" and the database
#      "anchors", with src/AnchorsDefinition.sql loaded when its tables are missing;
#   2. the SQL Server stand-in (stubs/SqlServerStandIn.csproj, a small TDS server that hands each
#      stored-procedure call to PostgreSQL), built and started in the background on
#      ANCHORS_PORT (default 11433) unless something already listens there.
# It can be run again at any time: what already runs or exists is left as it is.
#
# Environment: ANCHORS_PORT (stand-in port, default 11433), ANCHORS_STANDIN_OUT (build output,
# default /tmp/anchors-standin), ANCHORS_STANDIN_LOG (stand-in log, default $OUT/standin.log).
set -euo pipefail

HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
SQL_FILE="$HERE/src/AnchorsDefinition.sql"
STANDIN_PROJECT="$HERE/stubs/SqlServerStandIn.csproj"
PORT="${ANCHORS_PORT:-11433}"
OUT="${ANCHORS_STANDIN_OUT:-/tmp/anchors-standin}"
STANDIN_LOG="${ANCHORS_STANDIN_LOG:-$OUT/standin.log}"
DB_NAME=anchors
DB_USER=anchors
DB_PASSWORD=anchors

say() { echo "start-database: $*"; }
die() { echo "start-database: $*" >&2; exit 1; }

[ "$(id -u)" -eq 0 ] || die "run me as root (I start the PostgreSQL cluster as user postgres)"
[ -f "$SQL_FILE" ] || die "missing $SQL_FILE"

# Is TCP port $2 on host $1 accepting connections?
port_open() { (exec 3<>"/dev/tcp/$1/$2") 2>/dev/null; }

# ---------------------------------------------------------------------------------------------
# PostgreSQL
# ---------------------------------------------------------------------------------------------
if ! command -v pg_lsclusters >/dev/null 2>&1; then
    say "installing postgresql"
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq postgresql >/dev/null
fi

# The newest installed major version.
PG_VERSION="$(ls /usr/lib/postgresql 2>/dev/null | sort -n | tail -n 1)"
[ -n "$PG_VERSION" ] || die "no PostgreSQL server found under /usr/lib/postgresql"

if ! pg_lsclusters -h | awk -v v="$PG_VERSION" '$1 == v && $2 == "main"' | grep -q .; then
    say "creating cluster $PG_VERSION/main"
    pg_createcluster "$PG_VERSION" main >/dev/null
fi
PG_PORT="$(pg_lsclusters -h | awk -v v="$PG_VERSION" '$1 == v && $2 == "main" { print $3 }')"
PG_STATUS="$(pg_lsclusters -h | awk -v v="$PG_VERSION" '$1 == v && $2 == "main" { print $4 }')"
case "$PG_STATUS" in
    online*) ;;
    *)  say "starting cluster $PG_VERSION/main on port $PG_PORT"
        pg_ctlcluster "$PG_VERSION" main start ;;
esac

for _ in $(seq 1 60); do
    if pg_isready -q -h 127.0.0.1 -p "$PG_PORT"; then break; fi
    sleep 1
done
pg_isready -q -h 127.0.0.1 -p "$PG_PORT" || die "PostgreSQL does not accept connections on port $PG_PORT"

# psql as the superuser postgres, over the local socket.
pg_admin() { su postgres -c "psql -X -q -v ON_ERROR_STOP=1 -p $PG_PORT -d postgres -At $*"; }

if [ "$(pg_admin "-c \"SELECT 1 FROM pg_roles WHERE rolname = '$DB_USER'\"")" != "1" ]; then
    say "creating role $DB_USER"
    pg_admin "-c \"CREATE ROLE $DB_USER LOGIN PASSWORD '$DB_PASSWORD'\""
fi
if [ "$(pg_admin "-c \"SELECT 1 FROM pg_database WHERE datname = '$DB_NAME'\"")" != "1" ]; then
    say "creating database $DB_NAME"
    pg_admin "-c \"CREATE DATABASE $DB_NAME OWNER $DB_USER\""
fi

# psql as the role anchors over TCP, as the stand-in connects.
pg_anchors() {
    PGPASSWORD="$DB_PASSWORD" psql -X -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$PG_PORT" \
        -U "$DB_USER" -d "$DB_NAME" -At "$@"
}

if [ "$(pg_anchors -c "SELECT to_regclass('public.at_anchors') IS NOT NULL")" != "t" ]; then
    say "loading $SQL_FILE"
    pg_anchors -f "$SQL_FILE" >/dev/null
fi

# ---------------------------------------------------------------------------------------------
# The SQL Server stand-in
# ---------------------------------------------------------------------------------------------
if [ ! -f "$STANDIN_PROJECT" ]; then
    say "no $STANDIN_PROJECT yet: the stand-in is not started"
elif port_open 127.0.0.1 "$PORT"; then
    say "something already listens on port $PORT: taken as the stand-in"
else
    command -v dotnet >/dev/null 2>&1 || die "dotnet is needed to build the stand-in"
    say "building the stand-in into $OUT"
    mkdir -p "$OUT"
    dotnet build "$STANDIN_PROJECT" -c Release -o "$OUT" -nologo -v quiet >"$OUT/build.log" 2>&1 \
        || { cat "$OUT/build.log" >&2; die "the stand-in does not build"; }
    say "starting the stand-in on port $PORT (log: $STANDIN_LOG)"
    nohup dotnet "$OUT/SqlServerStandIn.dll" --port "$PORT" --pg-host 127.0.0.1 --pg-port "$PG_PORT" \
        >"$STANDIN_LOG" 2>&1 </dev/null &
    STANDIN_PID=$!
    for _ in $(seq 1 60); do
        if port_open 127.0.0.1 "$PORT"; then break; fi
        kill -0 "$STANDIN_PID" 2>/dev/null || { cat "$STANDIN_LOG" >&2; die "the stand-in stopped"; }
        sleep 1
    done
    port_open 127.0.0.1 "$PORT" || { cat "$STANDIN_LOG" >&2; die "the stand-in does not listen on port $PORT"; }
    echo "$STANDIN_PID" >"$OUT/standin.pid"
fi

cat <<EOF
start-database: ready.
  PostgreSQL $PG_VERSION: 127.0.0.1:$PG_PORT, database $DB_NAME, user $DB_USER, password $DB_PASSWORD
  Connection settings for the library (SQL Server stand-in):
    data source: 127.0.0.1,$PORT
    catalog:     $DB_NAME
    user id:     $DB_USER
    password:    $DB_PASSWORD
EOF
