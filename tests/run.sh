#!/usr/bin/env bash
# Builds the tests and runs them under mono with the xunit console runner.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/EllaVio.Tests/EllaVio.Tests.csproj -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -n 1)
MONO_IOMAP=all mono "$runner" tests/EllaVio.Tests/bin/Debug/net48/EllaVio.Tests.dll -noshadow
