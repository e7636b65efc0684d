#!/usr/bin/env bash
# Builds everything, starts the member service stand-in on 127.0.0.1 and points the app at it
# through the proxy setting, then runs all the tests (test) or the example (start [postId]).
# The service stops when this script ends.
set -eu
cd "$(dirname "$0")"
port=${VELVONIA_SERVICE_PORT:-5080}
dotnet build VELVONIA.slnx -nologo -v q
dotnet stubs/MemberService/bin/Debug/net10.0/MemberService.dll "$port" > stubs/MemberService/bin/service.log 2>&1 &
service=$!
trap 'kill $service 2>/dev/null || true' EXIT
for _ in $(seq 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  sleep 0.2
done
export http_proxy="http://127.0.0.1:$port"
case "${1:-test}" in
  test) dotnet test VELVONIA.slnx --no-build -nologo ;;
  start) shift; dotnet example/bin/Debug/net10.0/Example.dll "$@" ;;
  *) echo "usage: bash run.sh [test | start [postId]]" >&2; exit 2 ;;
esac
