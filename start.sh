#!/usr/bin/env bash
# Starts the game: builds, runs the game server stand-in in the background and the start (host/)
# with http_proxy pointed at it. Typed commands go to standard input; `quit` ends it.
set -e
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q > /dev/null
port="${GAME_SERVER_PORT:-8085}"
GAME_SERVER_PORT="$port" mono stubs/GameServer/bin/Debug/net48/GameServer.exe > gameserver.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
http_proxy="http://127.0.0.1:$port" mono host/bin/Debug/net48/Host.exe
