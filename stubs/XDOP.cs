// Stand-in for the XDOP SDK, which is not to be had here: only the types and members that the
// generated wrapper in src/Profile-Editor.cs uses.
namespace XDOPLib
{
    using System.Collections.Generic;

    public delegate void ILoadServiceCallback(string serviceId, bool startLoading);

    public interface IService
    {
        string ServiceTypeIdentifier { get; }

        string Id { get; }

        void LoadService();

        bool ServiceLoaded { get; }

        event ILoadServiceCallback ServiceLoading;

        object InvokeAction(string actionName, Dictionary<string, object> inArgs, ref Dictionary<string, object> outArgs);
    }
}

namespace CodeGenerator
{
    // Nothing calls through this marker interface, so it has no members.
    public interface IServiceObject
    {
    }
}

namespace XDOP
{
    using System;

    public class XDOPAPIException : Exception
    {
        public XDOPAPIException(int errorCode) : base("XDOP API error " + errorCode)
        {
        }
    }
}
