#!/usr/bin/env bash
# Runs a command inside a test network of netSearch's own, then removes that network.
# The scanner's namespace has one card, on the test /24 198.51.100.0/24 (TEST-NET-2), with two test hosts
# in their own namespaces; all three meet on a bridge in a fourth. A search there never reaches this
# machine's own network. Host names: /etc/netns/netsearch-scan/hosts.
#   scanner  netsearch-scan  198.51.100.1   02:00:00:00:00:01
#   alpha    netsearch-h1    198.51.100.10  02:aa:bb:00:00:10
#   beta     netsearch-h2    198.51.100.20  02:cc:dd:00:00:20
# Use: tests/testnet.sh COMMAND [ARGS...]   (as root)
set -u
SW=netsearch-sw

cleanup() {
  for n in netsearch-scan netsearch-h1 netsearch-h2 $SW; do ip netns del $n 2>/dev/null; done
  rm -rf /etc/netns/netsearch-scan
}

host() {  # namespace address mac bridge-port
  ip netns add "$1"
  ip -n "$1" link add eth0 address "$3" type veth peer name "$4" netns $SW
  ip -n $SW link set "$4" master br0 up
  ip -n "$1" addr add "$2/24" dev eth0
  ip -n "$1" link set eth0 up
  ip -n "$1" link set lo up
}

cleanup
trap cleanup EXIT
set -e
ip netns add $SW
ip -n $SW link add br0 type bridge
ip -n $SW link set br0 up
host netsearch-scan 198.51.100.1 02:00:00:00:00:01 pscan
host netsearch-h1 198.51.100.10 02:aa:bb:00:00:10 ph1
host netsearch-h2 198.51.100.20 02:cc:dd:00:00:20 ph2
mkdir -p /etc/netns/netsearch-scan
printf '127.0.0.1 localhost\n198.51.100.10 alpha.netsearch.test alpha\n198.51.100.20 beta.netsearch.test beta\n' \
  > /etc/netns/netsearch-scan/hosts
set +e
ip netns exec netsearch-scan "$@"
