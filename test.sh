#!/bin/bash
# Builds both programs and the stand-ins, then runs every test under Xvfb and Mono.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test tests/miniAlert.Tests
