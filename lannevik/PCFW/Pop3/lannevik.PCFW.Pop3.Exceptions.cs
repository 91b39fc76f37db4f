/*
 * Derives from ApplicationException and may carry an error message.
 */
using System;

namespace lannevik.PCFW.Pop3
{
public class Pop3Exception : ApplicationException
{
    public Pop3Exception()
    {
    }

    public Pop3Exception(string ErrorMessage) : base(ErrorMessage)
    {
    }
}
}
