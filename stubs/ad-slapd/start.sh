#!/usr/bin/env bash
# Starts the AD stand-in: Debian's slapd on 127.0.0.1, port AD_STANDIN_PORT (3389 unless set), holding the domain
# DC=corp,DC=calmemex,DC=test from seed.ldif under the AD-like schema in ad.schema. The administrator is
# CN=admin,DC=corp,DC=calmemex,DC=test with the password AD_STANDIN_ADMIN_PASSWORD (admin-pass unless set).
# Run it again to start over from the seed. Needs the Debian packages slapd and ldap-utils.
# Members of Domain Admins (the connector's service account svc-adc) may write every entry, as on a domain controller (password
# resets, unlocks), though not read passwords. AD's change notification is offered as syncprov's syncrepl refreshAndPersist (the Protocols stand-in maps it).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${AD_STANDIN_PORT:-3389}
dir=${AD_STANDIN_DIR:-/tmp/calmemex-ad-standin}
suffix="DC=corp,DC=calmemex,DC=test"

if [ -f "$dir/slapd.pid" ]; then kill "$(cat "$dir/slapd.pid")" 2>/dev/null || true; sleep 1; fi
rm -rf "$dir"
mkdir -p "$dir/db"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
pidfile $dir/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
moduleload syncprov
database mdb
suffix "$suffix"
rootdn "CN=admin,$suffix"
rootpw ${AD_STANDIN_ADMIN_PASSWORD:-admin-pass}
directory $dir/db
index objectClass,entryCSN,entryUUID eq
access to attrs=userPassword by self write by group/group/member.exact="CN=Domain Admins,OU=Groups,$suffix" =w by anonymous auth by * none
access to * by self write by group/group/member.exact="CN=Domain Admins,OU=Groups,$suffix" write by * read
overlay syncprov
CONF
slapadd -q -f "$dir/slapd.conf" -l "$here/seed.ldif"
slapd -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/"
for _ in $(seq 1 50); do
    ldapsearch -x -H "ldap://127.0.0.1:$port" -b "$suffix" -s base dn >/dev/null 2>&1 && { echo "AD stand-in on ldap://127.0.0.1:$port ($suffix)"; exit 0; }
    sleep 0.2
done
echo "AD stand-in did not start" >&2
exit 1
