#!/usr/bin/env bash
# Starts eXirc.mini as a community hands it out, against the local stub community:
# ngircd on 127.0.0.1:6667 (stubs/ngircd.conf), the community files of stubs/community/
# served on http://127.0.0.1:8000/, and the built program with that community's block appended.
# Without a DISPLAY the program runs under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q -c Release src/eXirc.mini.csproj -o build/bin
rm -rf build/run && cp -r build/bin build/run
echo "eXirc.mini-community http://127.0.0.1:8000/ example" >> build/run/eXirc.mini.exe

ngircd -n -f stubs/ngircd.conf > build/ngircd.log 2>&1 &
ircd=$!
python3 -m http.server 8000 --bind 127.0.0.1 --directory stubs/community > build/http.log 2>&1 &
http=$!
trap 'kill $ircd $http 2>/dev/null' EXIT
sleep 1

if [ -n "${DISPLAY:-}" ]; then
	mono build/run/eXirc.mini.exe "$@"
else
	xvfb-run -a mono build/run/eXirc.mini.exe "$@"
fi
