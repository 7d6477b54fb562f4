#!/usr/bin/env bash
# Makes a local account of the web site (README, "Web site"), with the site's SQL Server stand-in running:
#   bash 003_QuaviZo/add-account.sh EMAIL PASSWORD [ADMIN_EMAIL]
# without ADMIN_EMAIL the account administers the booking configuration "demo" (made on first use), with it the
# account is a user managed by that administrator. DATA_DIR (default 003_QuaviZo/data) is the site's BraraLinDir.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
export DATA_DIR=${DATA_DIR:-$here/data} ACCOUNT_EMAIL=$1 ACCOUNT_PASSWORD=$2 MONO_IOMAP=all
export GOOGLE_STORE_DIR=${GOOGLE_STORE_DIR:-$DATA_DIR/google-store}
[ $# -ge 3 ] && export ADMIN_EMAIL=$3
bin=${SITE_DIR:-$here/src/TORRIDOR}/bin
MONO_PATH=$bin csharp -r:$bin/QuaviZo.dll -r:$bin/everyWhereDatabase.dll "$here/add-account.csx"
