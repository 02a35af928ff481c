using System;

namespace EvvaZo.Exceptions
{
    public class BaseException : Exception
    {
    }

    public class LoginFailedException : BaseException
    {
    }

    /// <summary>
    /// The web service answered with an entry in aErrors.
    /// </summary>
    public class BadRequestException : BaseException
    {
    }
}
