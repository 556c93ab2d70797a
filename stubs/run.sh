#!/bin/sh
# Starts the server stand-ins (passport, game, chat on 127.0.0.1) in the background, runs the player
# with the given arguments (a command file, or typed commands on standard input), and stops the
# servers when the player ends. The game's own log goes to $GAME_LOG (default /tmp/cardgame-player.log).
set -e
cd "$(dirname "$0")/.."
for p in stubs/Servers/Servers.csproj stubs/Player/Player.csproj; do
  out=$(dotnet build "$p" -v q -nologo 2>&1) || { echo "$out"; exit 1; }
done
# The servers keep accounts only while they run, so each run starts with fresh player settings.
export UNITY_PLAYERPREFS="${UNITY_PLAYERPREFS:-$(mktemp -d)/playerprefs.json}"
LOG="${GAME_LOG:-/tmp/cardgame-player.log}"
dotnet stubs/Servers/bin/Debug/net10.0/Servers.dll >"$LOG.servers" 2>&1 &
SERVERS=$!
trap 'kill $SERVERS 2>/dev/null' EXIT INT TERM
sleep 1
cat "$LOG.servers"
echo "game log: $LOG"
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@" 2>"$LOG"
