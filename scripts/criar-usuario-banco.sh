#!/usr/bin/env bash
# Creates the database user that the program's configuration names (user in AppConfiguracao,
# password in src/App.config, as written there), with the rights to create its database. Run as
# root on the server.
set -euo pipefail
for host in localhost 127.0.0.1; do
    mysql -uroot -e "CREATE USER IF NOT EXISTS 'welletra'@'$host' IDENTIFIED BY '<DB_PASSWORD>';
                     GRANT ALL PRIVILEGES ON *.* TO 'welletra'@'$host';"
done
mysql -uroot -e "FLUSH PRIVILEGES;"
