#!/usr/bin/env bash
# Builds and runs the tests: starts what they talk to (PostgreSQL and the SQL Server stand-in; a PDF
# printer for the print tests), then the xunit project under Mono and Xvfb. The sync tests start their
# own central API stand-in (stubs/SyncServer).
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/SqlServerStandIn/start.sh
# Mono prints through CUPS: without a printer, every print and preview fails.
if command -v cupsd >/dev/null; then
  pgrep -x cupsd >/dev/null || cupsd
  for _ in $(seq 1 50); do lpstat -r 2>/dev/null | grep -q 'is running' && break; sleep 0.2; done
  lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
  lpadmin -d PDF
fi
xvfb-run -a dotnet test tests/Dranerel.Tests.csproj "$@"
