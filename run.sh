#!/usr/bin/env bash
# Installs what is missing (mono-complete, xvfb, xauth, libsqlite3-0), builds, then runs the tests ("bash run.sh test")
# or starts the program on the current display ("bash run.sh start").
set -e
cd "$(dirname "$0")"
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v xvfb-run >/dev/null || need="$need xvfb"
command -v xauth >/dev/null || need="$need xauth"
/sbin/ldconfig -p | grep -q libsqlite3.so.0 || need="$need libsqlite3-0"
if [ -n "$need" ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q $need
fi
if [ "${1:-test}" = start ]; then
  dotnet build src -c Release -nologo -v q
  cd src/bin/Release/net48
  exec mono TestMaker.exe
fi
dotnet build tests -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
exec xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Release/net48/TestMaker.Tests.dll -noappdomain
