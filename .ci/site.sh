#!/usr/bin/env bash
# Installs and starts what the Razor Pages site (src/apps) needs on this machine:
# MariaDB with the databases and user its development settings name, and a mail catcher on
# 127.0.0.1:2525 that writes each message it receives into the Maildir /tmp/site-mail (new/); the
# app's mail, through the servers its database names, goes there too.
# Safe to run again: installed packages, a running server and existing databases are kept.
set -euo pipefail

MAIL_DIR=${SITE_MAIL_DIR:-/tmp/site-mail}

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

if [ ! -x /usr/sbin/mariadbd ] || ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server python3-aiosmtpd >/dev/null
fi

if ! mariadb-admin ping >/dev/null 2>&1; then
    /etc/init.d/mariadb start >/dev/null
fi
for _ in $(seq 60); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
mariadb-admin ping >/dev/null

# cyterel: both connection strings of the development settings; cyterel_test: the tests'.
mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS cyterel;
CREATE DATABASE IF NOT EXISTS cyterel_test;
CREATE USER IF NOT EXISTS 'cyterel'@'localhost' IDENTIFIED BY 'cyterel';
CREATE USER IF NOT EXISTS 'cyterel'@'127.0.0.1' IDENTIFIED BY 'cyterel';
GRANT ALL PRIVILEGES ON cyterel.* TO 'cyterel'@'localhost', 'cyterel'@'127.0.0.1';
GRANT ALL PRIVILEGES ON cyterel_test.* TO 'cyterel'@'localhost', 'cyterel'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

if ! answers 2525; then
    mkdir -p "$MAIL_DIR"/tmp "$MAIL_DIR"/new "$MAIL_DIR"/cur
    # The app's mail client always logs in, so the catcher offers AUTH without TLS and takes any
    # login; the site sends without one.
    setsid nohup /usr/bin/python3 -c '
import sys
from aiosmtpd.controller import UnthreadedController
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult
catcher = UnthreadedController(Mailbox(sys.argv[1]), hostname="127.0.0.1", port=2525,
    auth_require_tls=False, authenticator=lambda *_: AuthResult(success=True))
catcher.begin()
catcher.loop.run_forever()' "$MAIL_DIR" >/tmp/site-mail.log 2>&1 </dev/null &
    for _ in $(seq 30); do answers 2525 && break; sleep 1; done
    answers 2525 || { cat /tmp/site-mail.log; exit 1; }
fi
echo "site.sh: MariaDB on 127.0.0.1:3306, mail catcher on 127.0.0.1:2525 -> $MAIL_DIR"
