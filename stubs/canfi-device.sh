#!/usr/bin/env bash
# Stand-in for a CANFi device (hardware): sends NAME as its UDP discovery beacon once a second, from one socket.
# Usage: stubs/canfi-device.sh NAME [HOST] [PORT]  (defaults 127.0.0.1 and 55555); stop it with Ctrl+C.
name="${1:?usage: canfi-device.sh NAME [HOST] [PORT]}"
exec 3>"/dev/udp/${2:-127.0.0.1}/${3:-55555}"
while true
do
    #A send refused while nobody listens is skipped
    printf '%s' "$name" >&3 2>/dev/null
    sleep 1
done
