#!/bin/bash
# Starts the server stand-in in the background (unless one already listens on its port) and the host example
# (Outlook's part, with the add-in loaded) in the foreground, both under xvfb-run with MONO_IOMAP=all.
# Usage: ./start.sh [user address]
cd "$(dirname "$0")"
port=8731
[ -f stubs/OutlookHost/bin/Debug/net48/OutlookHost.exe ] || dotnet build RenmeRa.sln -nologo -v:q || exit 1
export MONO_IOMAP=all
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
  xvfb-run -a mono stubs/CaltadexServer/bin/Debug/net48/CaltadexServer.exe --port $port > caltadex-server.log 2>&1 &
  server=$!
  trap 'pkill -P $server; kill $server 2>/dev/null' EXIT
  for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.5; done
  echo "server stand-in started on 127.0.0.1:$port (its log: caltadex-server.log)"
fi
xvfb-run -a mono stubs/OutlookHost/bin/Debug/net48/OutlookHost.exe "${1:-user@example.com}"
