#!/usr/bin/env bash
# Installs what is missing (Debian's mono-complete and xvfb), builds everything, and runs the tests under Mono and
# Xvfb. Ends with a line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"

missing=""
command -v mono >/dev/null || missing="mono-complete"
command -v xvfb-run >/dev/null || missing="$missing xvfb xauth"
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

dotnet build tests/CustomReboot.Tests.csproj -nologo -v q

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
cd tests/bin/Debug/net48
rm -f results.xml
status=0
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" CustomReboot.Tests.dll -appdomains denied -xml results.xml || status=$?
python3 -c '
import xml.etree.ElementTree as ET
a = ET.parse("results.xml").getroot().find("assembly")
print("%s passed, %d failed, %s skipped" % (a.get("passed"), int(a.get("failed")) + int(a.get("errors")), a.get("skipped")))'
exit $status
