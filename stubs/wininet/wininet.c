/* Stand-in for wininet.dll's InternetGetConnectedState on Linux, loaded by Mono
   as libwininet.so (written for this project). */
#include <ifaddrs.h>
#include <net/if.h>
#include <sys/socket.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x01

/* Returns a Win32 BOOL (4 bytes): 1 when a non-loopback interface is up
   with an IPv4/IPv6 address, else 0. */
int InternetGetConnectedState(int *connectionDescription, int reservedValue)
{
    struct ifaddrs *list, *ifa;
    int connected = 0;
    (void)reservedValue;

    if (getifaddrs(&list) == 0) {
        for (ifa = list; ifa != NULL; ifa = ifa->ifa_next) {
            if (ifa->ifa_addr == NULL) continue;
            if (!(ifa->ifa_flags & IFF_UP) || (ifa->ifa_flags & IFF_LOOPBACK)) continue;
            if (ifa->ifa_addr->sa_family == AF_INET || ifa->ifa_addr->sa_family == AF_INET6) {
                connected = 1;
                break;
            }
        }
        freeifaddrs(list);
    }
    if (connectionDescription != NULL)
        *connectionDescription = connected ? INTERNET_CONNECTION_LAN : 0;
    return connected;
}
