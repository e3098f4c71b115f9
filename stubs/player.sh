#!/bin/sh
# Stand-in for the player program that the watchdog starts (EXE in watchdog.ini), not the real player.
# It records each start, with its process id and time, in player-starts.log beside itself, then
# stays up until it is killed or ten minutes have passed.
echo "$$ $(date '+%Y-%m-%d %H:%M:%S')" >> "$(dirname "$0")/player-starts.log"
exec sleep 600
