#!/usr/bin/env bash
# Starts Dranerel on this machine (../shared/design.md §7): builds the program if needed, starts
# PostgreSQL, the SQL Server stand-in and the sync stand-in (each only if it is present), waits until
# they answer, then runs MelveRo.exe under Mono (under xvfb-run where no display is set).
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
OUT="$ROOT/016_MelveRo/bin/Debug"
EXE="$OUT/MelveRo.exe"

# Build when the program is missing or any source of parts 001-016 is newer than it.
if [ ! -f "$EXE" ] || [ -n "$(find "$ROOT"/0[0-9][0-9]_* "$ROOT/compat" "$ROOT/Directory.Build.props" "$ROOT/SqlClient.props" \
        \( -name bin -o -name obj \) -prune -o -type f -newer "$EXE" -print -quit)" ]; then
    echo "Building MelveRo..."
    dotnet build "$ROOT/016_MelveRo/016_MelveRo.csproj" -nologo -v q
fi

# The settings the program reads: its appsettings.json, then the site override.
setting() { # setting SECTION KEY -> value from the last settings file that has it
    local file value=""
    for file in "$OUT/appsettings.json" "/usr/share/Dranerel Offline/appsettings.json"; do
        [ -f "$file" ] || continue
        local v
        v="$(tr -d '\n\r' < "$file" | grep -o "\"$1\"[[:space:]]*:[[:space:]]*{[^}]*}" \
            | grep -o "\"$2\"[[:space:]]*:[[:space:]]*\"[^\"]*\"" | sed 's/.*:[[:space:]]*"\(.*\)"/\1/' || true)"
        [ -n "$v" ] && value="$v"
    done
    printf '%s' "$value"
}

answers() { (exec 3<>"/dev/tcp/$1/$2") 2>/dev/null; }

wait_for() { # wait_for NAME HOST PORT SECONDS
    local i
    for ((i = 0; i < $4; i++)); do
        answers "$2" "$3" && { echo "$1 answers on $2:$3"; return 0; }
        sleep 1
    done
    echo "$1 does not answer on $2:$3" >&2
    return 1
}

# PostgreSQL (Debian's cluster), for the SQL Server stand-in.
if command -v pg_ctlcluster > /dev/null && [ -d /etc/postgresql ]; then
    PGVER="$(ls /etc/postgresql | sort -V | tail -n 1)"
    pg_ctlcluster "$PGVER" main status > /dev/null 2>&1 || pg_ctlcluster "$PGVER" main start
    for ((i = 0; i < 30; i++)); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
    pg_isready -h 127.0.0.1 || true
fi

# The SQL Server stand-in, on the port of LocalConnectionString:Server ("127.0.0.1,14330").
if [ -f "$ROOT/stubs/SqlServerStandIn/start.sh" ]; then
    SERVER="$(setting LocalConnectionString Server)"
    SQLHOST="${SERVER%%,*}"; SQLPORT="${SERVER##*,}"
    [ "$SQLPORT" = "$SERVER" ] && SQLPORT=1433
    if ! answers "$SQLHOST" "$SQLPORT"; then
        bash "$ROOT/stubs/SqlServerStandIn/start.sh" &
        wait_for "SQL Server stand-in" "$SQLHOST" "$SQLPORT" 180 || true
    fi
fi

# The sync stand-in, on the host and port of SyncApi:BaseUrl ("http://127.0.0.1:5080").
if [ -f "$ROOT/stubs/SyncServer/start.sh" ]; then
    HOSTPORT="$(setting SyncApi BaseUrl | sed -E 's#^[a-z]+://##; s#/.*$##')"
    SYNCHOST="${HOSTPORT%%:*}"; SYNCPORT="${HOSTPORT##*:}"
    [ "$SYNCPORT" = "$HOSTPORT" ] && SYNCPORT=80
    if [ -n "$SYNCHOST" ] && ! answers "$SYNCHOST" "$SYNCPORT"; then
        bash "$ROOT/stubs/SyncServer/start.sh" &
        wait_for "Sync stand-in" "$SYNCHOST" "$SYNCPORT" 180 || true
    fi
fi

cd "$OUT"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a mono MelveRo.exe "$@"
fi
exec mono MelveRo.exe "$@"
