/*
 * Wraps a connected XDOPLib.IService and exposes its treadmill profile actions as typed C#
 * methods. The constructor checks that the service's type identifier has the expected base type
 * and a major version of at least 1, then stores the service and relays its ServiceLoading
 * notifications to this object's own event. Each action method packs its inputs into a dictionary
 * keyed by argument name and calls InvokeAction with the action name. The read methods then unbox
 * each expected out argument in turn and throw if one is absent. MyService is assigned only in the
 * constructor, so every other member works on the service passed there.
 */
namespace XDOP.schemas_galdevia_org.service
{
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// The interface declares the three actions, with ref parameters for results; the class maps
    /// each one onto a call to the service by action name.
    /// </summary>
    public interface ISTreadmillProfileEditor : CodeGenerator.IServiceObject
    {
        
        void GetProfileHeader(byte profileType, byte number, ref byte steps, ref byte intervalType, ref ushort intervalSum, ref float maxSpeed, ref float maxGrade);
        
        void ReadProfileStep(byte profileType, byte number, byte step, ref byte intervalType, ref ushort interval, ref float speed, ref byte accelIndex, ref float grade);
        
        void WriteUserProfileStep(byte number, byte step, byte intervalType, ushort interval, float speed, byte accelIndex, float grade);
    }
    
    public class TreadmillProfileEditor : ISTreadmillProfileEditor, CodeGenerator.IServiceObject
    {
        /// <summary>
        /// Backing delegate for ServiceLoading; MyLoadServiceCallback raises it when the wrapped
        /// service reports loading.
        /// </summary>
        private XDOPLib.ILoadServiceCallback _ServiceLoading;
        private XDOPLib.IService MyService;
        private bool SubscribedToServiceEvents;
        /// <summary>
        /// The add and remove accessors are Synchronized and lock on the instance, so concurrent
        /// subscribers do not lose each other's changes to the combined delegate.
        /// </summary>
        public event XDOPLib.ILoadServiceCallback ServiceLoading
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _ServiceLoading += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _ServiceLoading -= value;
            }
        }
        /// <summary>
        /// This is static so it can be read before any instance exists; its version suffix is 1,
        /// which is the minimum the constructor accepts.
        /// </summary>
        public static string CodeGeneratorServiceType
        {
            get
            {
                return "urn:schemas-galdevia-org:service:TreadmillProfileEditor:1";
            }
        }
        
        /// <summary>
        /// Reports the connected service's own identifier, which can carry a higher version than
        /// CodeGeneratorServiceType; for example, one ending in ":3" passes the constructor and is
        /// returned as it stands.
        /// </summary>
        public string ServiceType
        {
            get
            {
                return MyService.ServiceTypeIdentifier;
            }
        }
        
        public string ServiceId
        {
            get
            {
                return MyService.Id;
            }
        }
        
        /// <summary>
        /// Matches on the type without its version: the caller's version suffix is dropped, so
        /// "...TreadmillProfileEditor:5" still matches a version 1 service. An empty string or one
        /// without a colon returns false instead of throwing.
        /// </summary>
        public bool IsServiceOfType(string serviceType)
        {
            int lastIndexToken;
            if ((serviceType.Length < 1))
            {
                return false;
            }
            lastIndexToken = serviceType.LastIndexOf(":");
            if ((lastIndexToken < 0))
            {
                return false;
            }
            else
            {
                string serviceTypeNoVersion;
                serviceTypeNoVersion = serviceType.Substring(0, lastIndexToken);
                // Trims the stored identifier in the same way and compares with string Equals,
                // which is ordinal and case-sensitive; "a:b:2" and "a:b:1" both reduce to "a:b"
                // and match, while "A:b:1" does not.
                return MyService.ServiceTypeIdentifier.Substring(0, MyService.ServiceTypeIdentifier.LastIndexOf(":")).Equals(serviceTypeNoVersion);
            }
        }
        
        public void LoadService()
        {
            if ((MyService == null))
            {
                throw new System.NullReferenceException("You must first connect to a device!");
            }
            MyService.LoadService();
        }
        
        public bool ServiceLoaded
        {
            get
            {
                if ((MyService == null))
                {
                    throw new System.NullReferenceException("You must first connect to a device!");
                }
                return MyService.ServiceLoaded;
            }
        }
        
        /// <summary>
        /// MajorVersion and MinorVersion are constants of this wrapper and do not read the
        /// connected service's version.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return 1;
            }
        }
        
        public int MinorVersion
        {
            get
            {
                return 1;
            }
        }
        
        /// <summary>
        /// Relays the wrapped service's loading notice to this object's subscribers; the null check
        /// skips the call when nobody has subscribed.
        /// </summary>
        private void MyLoadServiceCallback(string serviceId, bool startLoading)
        {
            if ((_ServiceLoading != null))
            {
                _ServiceLoading(serviceId, startLoading);
            }
        }
        
        private object LockSubscribedToServiceEvents = new object();
        
        /// <summary>
        /// Holds the latest value received for each variable name, filled by XDOPServiceCallback.
        /// </summary>
        private Dictionary<string, object> MyVariableValues = new Dictionary<string, object>();
        
        public TreadmillProfileEditor(XDOPLib.IService service)
        {
            int actualMajorVersion;
            int neededMajorVersion = 1;
            // Everything before the last colon must exactly match the TreadmillProfileEditor base
            // type; any other type is rejected with XDOPAPIException 1062, which is the code used
            // for all three checks.
            if ((service.ServiceTypeIdentifier.Substring(0, service.ServiceTypeIdentifier.LastIndexOf(":")).Equals("urn:schemas-galdevia-org:service:TreadmillProfileEditor") == false))
            {
                throw new XDOPAPIException(1062);
            }
            // The text after the last colon must parse as an integer major version; a type string
            // with no colon makes Substring throw here, and the identifier in IsServiceOfType is read the
            // same way.
            if ((int.TryParse(service.ServiceTypeIdentifier.Substring((service.ServiceTypeIdentifier.LastIndexOf(":") + 1)), out actualMajorVersion) == false))
            {
                throw new XDOPAPIException(1062);
            }
            // neededMajorVersion is 1, so an identifier ending in ":0" is rejected, while ":1" or
            // ":7" is accepted.
            if ((neededMajorVersion > actualMajorVersion))
            {
                throw new XDOPAPIException(1062);
            }
            MyService = service;
            // The handler is attached only after all checks pass, so a rejected service never gets
            // a handler from this object.
            MyService.ServiceLoading += new XDOPLib.ILoadServiceCallback(this.MyLoadServiceCallback);
        }
        
        private void XDOPServiceCallback(string reason, XDOPLib.IService service, string varName, object value)
        {
            // Values from any service other than the wrapped one are ignored.
            if ((service.Equals(MyService) == false))
            {
                return;
            }
            // Removing before Add avoids the duplicate-key exception, so a later value for the
            // same name replaces the earlier one.
            if ((MyVariableValues.ContainsKey(varName) == true))
            {
                MyVariableValues.Remove(varName);
            }
            MyVariableValues.Add(varName, value);
        }
        
        public void GetProfileHeader(byte profileType, byte number, ref byte steps, ref byte intervalType, ref ushort intervalSum, ref float maxSpeed, ref float maxGrade)
        {
            Dictionary<string, object> in_args = new Dictionary<string, object>();
            Dictionary<string, object> out_args = new Dictionary<string, object>();
            in_args.Add("profileType", profileType);
            in_args.Add("number", number);
            // InvokeAction fills out_args through the ref parameter; the keys checked below are
            // the argument names the action is expected to return.
            MyService.InvokeAction("GetProfileHeader", in_args, ref out_args);
            // Each out argument is checked and then assigned in order. If a later one is missing,
            // the exception is thrown after the earlier ref parameters have already been
            // overwritten.
            if ((out_args.ContainsKey("steps") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: GetProfileHeader, Argument: steps");
            }
            // This cast is an unboxing, so the stored object must be a boxed byte exactly; a boxed
            // int here throws InvalidCastException even when its value fits in a byte.
            steps = ((byte)(out_args["steps"]));
            if ((out_args.ContainsKey("intervalType") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: GetProfileHeader, Argument: intervalType");
            }
            intervalType = ((byte)(out_args["intervalType"]));
            if ((out_args.ContainsKey("intervalSum") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: GetProfileHeader, Argument: intervalSum");
            }
            // Likewise, intervalSum must arrive as a boxed ushort, and maxSpeed and maxGrade as
            // boxed floats; a boxed double is not accepted.
            intervalSum = ((ushort)(out_args["intervalSum"]));
            if ((out_args.ContainsKey("maxSpeed") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: GetProfileHeader, Argument: maxSpeed");
            }
            maxSpeed = ((float)(out_args["maxSpeed"]));
            if ((out_args.ContainsKey("maxGrade") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: GetProfileHeader, Argument: maxGrade");
            }
            maxGrade = ((float)(out_args["maxGrade"]));
        }
        
        public void ReadProfileStep(byte profileType, byte number, byte step, ref byte intervalType, ref ushort interval, ref float speed, ref byte accelIndex, ref float grade)
        {
            Dictionary<string, object> in_args = new Dictionary<string, object>();
            Dictionary<string, object> out_args = new Dictionary<string, object>();
            in_args.Add("profileType", profileType);
            in_args.Add("number", number);
            in_args.Add("step", step);
            // This follows the same pattern as GetProfileHeader, with step added as a third input.
            MyService.InvokeAction("ReadProfileStep", in_args, ref out_args);
            if ((out_args.ContainsKey("intervalType") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: ReadProfileStep, Argument: intervalType");
            }
            // As in GetProfileHeader, a missing or wrongly typed later argument leaves the ref
            // parameters assigned so far already updated.
            intervalType = ((byte)(out_args["intervalType"]));
            if ((out_args.ContainsKey("interval") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: ReadProfileStep, Argument: interval");
            }
            interval = ((ushort)(out_args["interval"]));
            if ((out_args.ContainsKey("speed") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: ReadProfileStep, Argument: speed");
            }
            speed = ((float)(out_args["speed"]));
            if ((out_args.ContainsKey("accelIndex") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: ReadProfileStep, Argument: accelIndex");
            }
            accelIndex = ((byte)(out_args["accelIndex"]));
            if ((out_args.ContainsKey("grade") == false))
            {
                throw new System.Exception("An out argument couldn\'t be mapped, action was: ReadProfileStep, Argument: grade");
            }
            grade = ((float)(out_args["grade"]));
        }
        
        /// <summary>
        /// Unlike the two reads, this action takes no profileType and returns no values to the
        /// caller; all seven values go to the service as in arguments.
        /// </summary>
        public void WriteUserProfileStep(byte number, byte step, byte intervalType, ushort interval, float speed, byte accelIndex, float grade)
        {
            Dictionary<string, object> in_args = new Dictionary<string, object>();
            Dictionary<string, object> out_args = new Dictionary<string, object>();
            in_args.Add("number", number);
            in_args.Add("step", step);
            in_args.Add("intervalType", intervalType);
            in_args.Add("interval", interval);
            in_args.Add("speed", speed);
            in_args.Add("accelIndex", accelIndex);
            in_args.Add("grade", grade);
            // out_args is passed only because InvokeAction requires it. Anything the service
            // returns is discarded, so the only failure a caller sees is an exception from
            // InvokeAction.
            MyService.InvokeAction("WriteUserProfileStep", in_args, ref out_args);
        }
    }
}
