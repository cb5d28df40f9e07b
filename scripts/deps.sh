#!/usr/bin/env bash
# Installs the Debian packages the build, the tests and the start need, when they are missing.
set -euo pipefail
need=()
command -v mono >/dev/null || need+=(mono-complete)
command -v mariadbd >/dev/null || need+=(mariadb-server)
command -v nginx >/dev/null || need+=(nginx-light)
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v openssl >/dev/null || need+=(openssl)
command -v curl >/dev/null || need+=(curl)
if [ ${#need[@]} -gt 0 ]; then
  SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
  $SUDO apt-get update -q
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -q "${need[@]}"
  # The site runs its own nginx (start.sh); the distribution's service would hold port 80, where the tests'
  # support-server stand-in listens.
  case " ${need[*]} " in *" nginx-light "*) $SUDO service nginx stop >/dev/null 2>&1 || true ;; esac
fi
