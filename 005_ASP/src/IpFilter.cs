/*
 * Checks a client IPv4 address against a semicolon-separated list of addresses and address/mask
 * pairs. The constructor turns each entry into an integer address and mask. Permit converts the
 * client address the same way and accepts it if any entry matches under its mask. A blank list
 * allows every address, while a list whose entries all fail to parse allows none.
 */
using System;
using System.Collections.Generic;
using System.Net;

public class IpFilter
{
    private class FilterItem
    {
        public FilterItem(int ip, int mask)
        {
            IP = ip;
            Mask = mask;
        }

        public int IP
        {
            get;
            set;
        }

        public int Mask
        {
            get;
            set;
        }
    }

    private List<FilterItem> _filters = new List<FilterItem>();

    /// <summary>
    /// Set once any non-blank entry is seen, even if that entry fails to parse, so Permit can tell
    /// an empty list from an unusable one.
    /// </summary>
    private bool _hasEntries;

    public IpFilter(string ipList)
    {
        Load(ipList);
    }
    
    public bool Permit(string ip)
    {
        if (_filters.Count == 0 && !_hasEntries)
            return true;

        if (ip == "::1")
            ip = "127.0.0.1";

        bool ret = false;
        IPAddress addr = IPAddress.Parse(ip);
        if (addr.IsIPv4MappedToIPv6)
            addr = addr.MapToIPv4();
        if (addr.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            return false;
        int intIp = BitConverter.ToInt32(addr.GetAddressBytes(), 0);

        foreach (FilterItem filter in _filters)
        {
            if ((intIp & filter.Mask) == (filter.IP & filter.Mask))
            {
                ret = true;
                break;
            }
        }

        return ret;
    }

    private void Load(string ipList)
    {
        string[] ipStrings = ipList.Split(';');

        foreach (string ipStr in ipStrings)
        {
            string ip = ipStr.Trim();

            if (ip.Length == 0)
                continue;

            _hasEntries = true;

            if (ip.IndexOf('/') > 0)
            {
                string[] ips = ip.Split('/');

                if (ips.Length == 2)
                    AddIp(ips[0].Trim(), ips[1].Trim());
            }
            else
                AddIp(ip);

        }
    }

    private void AddIp(string ip)
    {
        // A plain address gets an all-ones mask, so only an exact match passes.
        AddIp(ip, "255.255.255.255");
    }
    
    private void AddIp(string ip, string mask)
    {
        try
        {
            int intIp = BitConverter.ToInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
            int intMask = BitConverter.ToInt32(IPAddress.Parse(mask).GetAddressBytes(), 0);

            _filters.Add(new FilterItem(intIp, intMask));
        }
        catch
        {
        }
    }
}
