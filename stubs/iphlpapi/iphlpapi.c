/*
 * Stand-in for Windows' iphlpapi.dll under Mono on Linux: SendARP only, as netSearch calls it.
 * Built as libiphlpapi.so beside netSearch.exe, where Mono finds it for DllImport("iphlpapi.dll").
 * It answers from the kernel's ARP table (/proc/net/arp); where the entry is missing it provokes
 * a resolution first (an empty UDP datagram to the address) and waits up to a second for the answer.
 */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_BAD_NET_NAME 67
#define ATF_COM 0x2

/* Complete entry of the ARP table for the address: 1 with its MAC, else 0. */
static int ReadArpTable(const char *strIP, unsigned char *bytMac)
{
    char strLine[256], strAddr[64], strHw[64];
    unsigned int intType, intFlags;
    int bolFind = 0;
    FILE *objF = fopen("/proc/net/arp", "r");

    if (objF == NULL)
    {
        return 0;
    }
    while (!bolFind && fgets(strLine, sizeof strLine, objF) != NULL)
    {
        if (sscanf(strLine, "%63s 0x%x 0x%x %63s", strAddr, &intType, &intFlags, strHw) == 4
            && (intFlags & ATF_COM) && strcmp(strAddr, strIP) == 0)
        {
            bolFind = sscanf(strHw, "%hhx:%hhx:%hhx:%hhx:%hhx:%hhx",
                &bytMac[0], &bytMac[1], &bytMac[2], &bytMac[3], &bytMac[4], &bytMac[5]) == 6;
        }
    }
    fclose(objF);
    return bolFind;
}

/* Let the kernel resolve the address (it sends the ARP request). */
static void ProvokeArp(struct in_addr objAddr)
{
    struct sockaddr_in objTo;
    int s = socket(AF_INET, SOCK_DGRAM, 0);

    if (s < 0)
    {
        return;
    }
    memset(&objTo, 0, sizeof objTo);
    objTo.sin_family = AF_INET;
    objTo.sin_port = htons(9);
    objTo.sin_addr = objAddr;
    sendto(s, "", 0, 0, (struct sockaddr *)&objTo, sizeof objTo);
    close(s);
}

/* DestIP: IPv4 address in network byte order; SrcIP is not used. */
int SendARP(unsigned int DestIP, unsigned int SrcIP, unsigned char *pMacAddr, unsigned int *PhyAddrLen)
{
    struct in_addr objAddr;
    char strIP[INET_ADDRSTRLEN];
    unsigned char bytMac[6];
    int i;

    (void)SrcIP;
    objAddr.s_addr = DestIP;
    inet_ntop(AF_INET, &objAddr, strIP, sizeof strIP);

    for (i = 0; i < 100; i++)
    {
        if (ReadArpTable(strIP, bytMac))
        {
            memcpy(pMacAddr, bytMac, *PhyAddrLen < 6 ? *PhyAddrLen : 6);
            *PhyAddrLen = 6;
            return NO_ERROR;
        }
        if (i == 0)
        {
            ProvokeArp(objAddr);
        }
        usleep(10000);
    }
    return ERROR_BAD_NET_NAME;
}
