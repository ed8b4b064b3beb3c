#!/bin/bash
# Builds both programs, the stand-ins and the tests, then runs every test under Xvfb and Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
bash stubs/native/build.sh stubs/native/lib
export LD_LIBRARY_PATH="$PWD/stubs/native/lib${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export PATH="$PWD/stubs:$PATH"
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test tests/miniAlert.Tests
