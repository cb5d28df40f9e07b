#!/usr/bin/env bash
# Stops the site that start.sh started (nginx and fastcgi-mono-server4, by the pids in $LORVIREN_RUN, default .run/).
# MariaDB is left running.
set -uo pipefail
cd "$(dirname "$0")"
RUN=${LORVIREN_RUN:-.run}
for name in nginx.master fastcgi; do
  f="$RUN/$name.pid"
  [ -f "$f" ] || continue
  pid=$(cat "$f")
  if kill "$pid" 2>/dev/null; then
    for i in $(seq 1 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
    kill -9 "$pid" 2>/dev/null
  fi
  rm -f "$f"
done
echo "stopped"
