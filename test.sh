#!/usr/bin/env bash
# The test command: installs what is missing, builds every part, starts MariaDB when none runs, runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
bash scripts/deps.sh
bash scripts/mariadb.sh
dotnet build Lorviren.slnx -nologo -v q
dotnet test tests/Lorviren.Tests.csproj --no-build -nologo
