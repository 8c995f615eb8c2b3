#!/bin/sh
# A setup or uninstall that finishes at the next start: it adds a RunOnce value, named after its folder, to
# Mono's registry store in the folder MONO_REGISTRY_PATH names.
dir="$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/windows/currentversion/runonce"
mkdir -p "$dir"
[ -s "$dir/values.xml" ] || printf '<values>\n</values>\n' > "$dir/values.xml"
sed -i "s|</values>|<value name=\"$(basename "$(dirname "$0")")\" type=\"string\">$0</value>\n</values>|" "$dir/values.xml"
