#!/usr/bin/env bash
# Builds eXirc.mini and its tests, starts a local ngircd on 127.0.0.1 for the
# network test, and runs every test (tests/ and the fixtures inside src/) under
# Mono and Xvfb. Usage: bash tests/run.sh [nunit3-console options]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q eXirc.mini.Tests.csproj

work=$(mktemp -d)
export EXIRC_TEST_IRC_PORT=16667
sed "s/^\(\s*Ports =\).*/\1 $EXIRC_TEST_IRC_PORT/" ../stubs/ngircd.conf > "$work/ngircd.conf"
ngircd -n -f "$work/ngircd.conf" > "$work/ngircd.log" 2>&1 &
ircd=$!
trap 'kill $ircd 2>/dev/null; rm -rf "$work"' EXIT

# The program keeps its settings under the application data folder: keep the tests' apart.
export XDG_CONFIG_HOME="$work/config"
runner=$(find ~/.nuget/packages/nunit.consolerunner/3.16.3/tools -name nunit3-console.exe)
cd bin/Debug/net48
xvfb-run -a mono "$runner" eXirc.mini.Tests.dll eXirc.mini.exe --noresult --workers=1 "$@"
