#!/usr/bin/env bash
# Regenerates Game/Game.csproj's Compile Remove list: starting from every file, builds the game
# project and leaves out each file that has a compile error, until the rest builds.
# Run from the project's root: bash .ci/compile-removes.sh [artifacts-dir]
set -u
ART=${1:-/tmp/art-removes}
P=Game/Game.csproj
write_list() {
  python3 - "$P" "$1" <<'PY'
import sys,re
p, lst = sys.argv[1], sys.argv[2]
files = sorted(set(l.strip() for l in open(lst) if l.strip()))
s = open(p).read()
body = "".join('    <Compile Remove="%s" />\n' % f for f in files)
s = re.sub(r'(<!--REMOVE-BEGIN-->\n).*?(<!--REMOVE-END-->)', lambda m: m.group(1)+body+m.group(2), s, flags=re.S)
open(p,'w').write(s)
PY
}
: > /tmp/removes.txt
write_list /tmp/removes.txt
for i in $(seq 1 40); do
  dotnet build "$P" --artifacts-path "$ART" -v q -clp:NoSummary 2>&1 | grep -E ': error ' | sort -u > /tmp/removes-errors.txt
  if grep -vq 'Game.csproj\]' /tmp/removes-errors.txt; then echo "a referenced project fails:"; grep -v 'Game.csproj\]' /tmp/removes-errors.txt | head; exit 1; fi
  n=$(grep -c . /tmp/removes-errors.txt)
  echo "pass $i: $n errors"
  [ "$n" = 0 ] && break
  grep -oE '^[^(]+\.cs' /tmp/removes-errors.txt | sed "s#^$PWD/Game/##; s#^$PWD/#../#" | sort -u >> /tmp/removes.txt
  grep -E ': error ' /tmp/removes-errors.txt | grep -vq '\.cs(' && { echo "errors not in a file:"; grep -v '\.cs(' /tmp/removes-errors.txt | head; exit 1; }
  write_list /tmp/removes.txt
done
echo "left out: $(sort -u /tmp/removes.txt | grep -c .) files"
