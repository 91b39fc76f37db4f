/*
 * Extends WebClient so each request it creates gets an optional timeout and short connection lease
 * and idle limits, keeping the last request in a field.
 */
using System;
using System.Net; 

namespace lannevik.IO.WebDAV
{
public class WebClientTimeOut : WebClient
{
    int       time_out; 
    HttpWebRequest request; 

    protected override WebRequest GetWebRequest(Uri address)
    {
        request              = (HttpWebRequest)base.GetWebRequest(address);
        // Zero keeps the default request timeout.
        if (time_out != 0)
            request.Timeout  = time_out;
        // ServicePoint is shared per host, so these millisecond limits also affect other
        // connections to that host.
        request.ServicePoint.ConnectionLeaseTimeout = 3000;
        request.ServicePoint.MaxIdleTime = 2000;
        return request;
    }

    public int TimeOut
    { 
     get{return time_out;} 
     set{time_out = value;}
    }
} // public class WebClientTimeOut : WebClient
} // namespace lannevik.IO.WebDAV
