#!/usr/bin/env bash
# Builds both programs and runs every test under Mono. Starts Xvfb when there is no display,
# builds the scanner stand-in's modem library and preloads it (the tests start the stand-ins).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 &
  trap "kill $!" EXIT
  export DISPLAY=:97
  sleep 1
fi
gcc -shared -fPIC -o stubs/scanner/ptymodem.so stubs/scanner/ptymodem.c -ldl
dotnet build tests/Tests.csproj
LD_PRELOAD="$PWD/stubs/scanner/ptymodem.so" dotnet test tests/Tests.csproj --no-build
