#!/usr/bin/env bash
# Builds Cal2.sln and runs the tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Cal2.sln -nologo -v q -clp:ErrorsOnly || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
results="tests/Cal2.Tests/bin/Debug/net48/TestResults.xml"
export MONO_IOMAP=all
mono "$runner" tests/Cal2.Tests/bin/Debug/net48/Cal2.Tests.dll -noshadow -xml "$results"
rc=$?
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    asm = ET.parse(sys.argv[1]).getroot().findall("assembly")
except Exception:
    asm = []
passed = sum(int(a.get("passed", 0)) for a in asm)
failed = sum(int(a.get("failed", 0)) + int(a.get("errors", 0)) for a in asm)
print("%d passed, %d failed" % (passed, failed))
PY
exit $rc
