#!/bin/bash
# Builds TLBar and the Twitter API stand-in, starts the stand-in on 127.0.0.1 and runs TLBar
# against it under mono (under xvfb-run where there is no display). Stops the stand-in once the
# bar has quit, also after a リスタート.
set -e
cd "$(dirname "$0")"
port=${TLBAR_STANDIN_PORT:-8088}
dotnet build src/TLBar.csproj -c Release -nologo -v q
dotnet build stubs/TwitterStandIn -c Release -nologo -v q
dotnet stubs/TwitterStandIn/bin/Release/net10.0/TwitterStandIn.dll "$port" stubs/TwitterStandIn/data.json &
standin=$!
trap 'kill $standin' EXIT
until (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.5; done
export TWITTER_API_BASE=http://127.0.0.1:$port
exe=$PWD/src/bin/Release/net48/TLBar.exe
if [ -n "${DISPLAY:-}" ]; then
    mono "$exe"
else
    xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe"
fi
# リスタート starts a new process of the bar; wait for it too.
while pgrep -f "mono $exe" > /dev/null; do sleep 1; done
