#!/usr/bin/env bash
# Starts the Evolution program with the stand-ins of stubs/: the FpiModule stand-in on
# 127.0.0.1 (TCP 10001, XPort discovery on UDP 30718) and an FTDI stand-in device FT000001
# relaying to it; the program's XPort discovery is pointed at 127.0.0.1.
set -eu
cd "$(dirname "$0")"
dotnet build Lansavik.sln
config=Lansavik.Applications.Evolution/bin/Debug/net48/Lansavik.Applications.Evolution.exe.config
sed -i 's#<value>255.255.255.255</value>#<value>127.0.0.1</value>#' "$config"
sed -i '/<setting name="Devices"/{n;s#<value />#<value>FT000001=127.0.0.1:10001</value>#}' "$config"
mono stubs/FpiModule/bin/Debug/net48/FpiModule.exe --serial FS000001 --model FPI-HS --port 10001 < /dev/null &
trap 'kill $!' EXIT
MONO_IOMAP=all mono "${config%.config}"
