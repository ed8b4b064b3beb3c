#!/bin/bash
# Builds and starts one program under Mono with the Windows stand-ins: bash start.sh miniAlert|update|server [args]
set -euo pipefail
cd "$(dirname "$0")"
what=${1:?usage: start.sh miniAlert|update|server [args]}
shift
export MONO_IOMAP=all
export PATH="$PWD/stubs:$PATH"
case $what in
server) dotnet build -v q stubs/OAServer >/dev/null && exec mono stubs/OAServer/bin/Debug/net48/OAServer.exe "${1:-18080}" "${2:-18081}" ;;
miniAlert|update)
  dotnet build -v q miniAlert >/dev/null
  out=miniAlert/bin/Debug/net48
  bash stubs/native/build.sh "$out"
  exec mono "$out/$what.exe" "$@" ;;
esac
