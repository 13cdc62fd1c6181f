#!/usr/bin/env bash
# Starts the Belvinia server stand-in on a free loopback port and the game's host pointed at it (BELVINIA_URL);
# the host reads show / tap PATH / type PATH TEXT / wait SECONDS / quit on stdin. Arguments go to the host. The stand-in
# keeps its data in memory, so the device's save (PlayerPrefs, files) is a new temporary folder for each run.
set -eu
cd "$(dirname "$0")/.."
dotnet build -v q -nologo stubs/BelviniaServer/BelviniaServer.csproj >/dev/null
dotnet build -v q -nologo host/Host.csproj >/dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/BelviniaServer/bin/Debug/net10.0/BelviniaServer.dll --port "$port" --data data </dev/null >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
# waits for the port to listen without connecting to it: a connection during HttpListener.Start crashes the stand-in
for _ in $(seq 50); do grep -q ":$(printf %04X "$port") 00000000:0000 0A" /proc/net/tcp && break; sleep 0.1; done
save=$(mktemp -d)
trap 'kill $server 2>/dev/null; rm -rf "$save"' EXIT
BELVINIA_URL="http://127.0.0.1:$port/selrolor" dotnet host/bin/Debug/net10.0/Host.dll --save "$save" "$@"
