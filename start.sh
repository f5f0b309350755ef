#!/usr/bin/env bash
# Starts Dranerel on this machine (../shared/design.md §7): builds the program if needed, starts
# PostgreSQL and the SQL Server stand-in (stubs/SqlServerStandIn/start.sh) and the sync stand-in
# (stubs/SyncServer/start.sh), each only if present, waits until they answer, then runs MelveRo.exe
# under Mono (under xvfb-run where no display is set).
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
OUT="$ROOT/MelveRo/bin/Debug"
EXE="$OUT/MelveRo.exe"

# Build when the program is missing or any source of the program or its libraries is newer than it.
if [ ! -f "$EXE" ] || [ -n "$(find "$ROOT"/ZaldeTro.Dranerel.* "$ROOT/Fensatix.Schema" "$ROOT/MelveRo" "$ROOT"/stubs/{AutoUpdater.NET,Spire.Barcode,System.Runtime.Loader} "$ROOT/compat" "$ROOT/Directory.Build.props" "$ROOT/SqlClient.props" \
        \( -name bin -o -name obj \) -prune -o -type f -newer "$EXE" -print -quit 2>/dev/null)" ]; then
    echo "Building MelveRo..."
    dotnet build "$ROOT/MelveRo/MelveRo.csproj" -nologo -v q
fi

# The SQL Server stand-in starts its PostgreSQL cluster and itself; the sync stand-in starts the central
# API. Each script returns once what it starts answers, and leaves running what already answers.
for standin in SqlServerStandIn SyncServer; do
    if [ -f "$ROOT/stubs/$standin/start.sh" ]; then
        bash "$ROOT/stubs/$standin/start.sh" || echo "$standin did not start; the program starts without it" >&2
    fi
done

# A second till on this machine: `bash start.sh --till NAME` gives it a machine folder of its own (its device
# id and a site override naming its own database), mounted over the shared one for this run only.
if [ "${1:-}" = "--till" ] && [ -n "${2:-}" ]; then
    TILL_DIR="/tmp/dranerel-tills/$2"
    mkdir -p "$TILL_DIR"
    [ -f "$TILL_DIR/appsettings.json" ] || echo "{ \"LocalConnectionString\": { \"Database\": \"Dranerel_$2\" } }" > "$TILL_DIR/appsettings.json"
    MACHINE_DIR="/usr/share/Dranerel Offline"
    mkdir -p "$MACHINE_DIR"
    shift 2
    exec unshare -m bash -c 'mount --bind "$1" "$2" && shift 2 && exec bash "$@"' _ "$TILL_DIR" "$MACHINE_DIR" "$ROOT/start.sh" "$@"
fi

# Amounts are drawn in "Impact", which these machines lack: fonts-liberation and the alias in fonts.conf
# give it a face with digits.
[ -f /usr/share/fonts/truetype/liberation/LiberationSansNarrow-Bold.ttf ] || { apt-get update && apt-get install -y fonts-liberation; } || echo "fonts-liberation is not installed; amounts show as pictographs" >&2
export FONTCONFIG_FILE="$ROOT/MelveRo/fonts.conf"

cd "$OUT"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a mono MelveRo.exe "$@"
fi
exec mono MelveRo.exe "$@"
