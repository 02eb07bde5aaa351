#!/bin/bash
# Builds TLBar, its tests and the Twitter API stand-in, starts the stand-in on a free port of
# 127.0.0.1 (from 8088 up, or TLBAR_STANDIN_PORT), runs the tests against it under xvfb-run,
# stops the stand-in and exits with the tests' status.
set -e
cd "$(dirname "$0")"
port=${TLBAR_STANDIN_PORT:-8088}
if [ -z "${TLBAR_STANDIN_PORT:-}" ]; then
    while (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do port=$((port + 1)); done
fi
dotnet build stubs/TwitterStandIn -c Release -nologo -v q
dotnet stubs/TwitterStandIn/bin/Release/net10.0/TwitterStandIn.dll "$port" stubs/TwitterStandIn/data.json &
standin=$!
trap 'kill $standin; wait $standin || true' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do kill -0 $standin; sleep 0.5; done
export TWITTER_API_BASE=http://127.0.0.1:$port
xvfb-run -a -s "-screen 0 1280x1024x24" dotnet test tests/TLBar.Tests
