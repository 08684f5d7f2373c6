// Stand-in for the treadmill device's XDOP service "TreadmillProfileEditor", which is not to be
// had here: it keeps the profiles in memory, keyed by profile type and number, each with its steps
// keyed by step number.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TreadmillService : XDOPLib.IService
    {
        public const byte UserProfileType = 1;

        private record Step(byte IntervalType, ushort Interval, float Speed, byte AccelIndex, float Grade);

        private readonly Dictionary<(byte, byte), SortedDictionary<byte, Step>> Profiles = new Dictionary<(byte, byte), SortedDictionary<byte, Step>>();

        public TreadmillService(string id, string serviceTypeIdentifier)
        {
            Id = id;
            ServiceTypeIdentifier = serviceTypeIdentifier;
        }

        public string ServiceTypeIdentifier { get; }

        public string Id { get; }

        public bool ServiceLoaded { get; private set; }

        public event XDOPLib.ILoadServiceCallback ServiceLoading;

        public void LoadService()
        {
            ServiceLoading?.Invoke(Id, true);
            ServiceLoaded = true;
            ServiceLoading?.Invoke(Id, false);
        }

        /// <summary>
        /// A profile or step never written leaves outArgs empty; an unknown action throws.
        /// </summary>
        public object InvokeAction(string actionName, Dictionary<string, object> inArgs, ref Dictionary<string, object> outArgs)
        {
            SortedDictionary<byte, Step> steps;
            switch (actionName)
            {
                case "WriteUserProfileStep":
                    var key = (UserProfileType, (byte)inArgs["number"]);
                    if ((Profiles.TryGetValue(key, out steps) == false))
                    {
                        steps = Profiles[key] = new SortedDictionary<byte, Step>();
                    }
                    steps[(byte)inArgs["step"]] = new Step((byte)inArgs["intervalType"], (ushort)inArgs["interval"], (float)inArgs["speed"], (byte)inArgs["accelIndex"], (float)inArgs["grade"]);
                    break;
                case "ReadProfileStep":
                    if ((Profiles.TryGetValue(((byte)inArgs["profileType"], (byte)inArgs["number"]), out steps) && steps.TryGetValue((byte)inArgs["step"], out Step step)))
                    {
                        outArgs["intervalType"] = step.IntervalType;
                        outArgs["interval"] = step.Interval;
                        outArgs["speed"] = step.Speed;
                        outArgs["accelIndex"] = step.AccelIndex;
                        outArgs["grade"] = step.Grade;
                    }
                    break;
                case "GetProfileHeader":
                    if ((Profiles.TryGetValue(((byte)inArgs["profileType"], (byte)inArgs["number"]), out steps)))
                    {
                        outArgs["steps"] = (byte)steps.Count;
                        outArgs["intervalType"] = steps.Values.First().IntervalType;
                        outArgs["intervalSum"] = (ushort)steps.Values.Sum(s => s.Interval);
                        outArgs["maxSpeed"] = steps.Values.Max(s => s.Speed);
                        outArgs["maxGrade"] = steps.Values.Max(s => s.Grade);
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown action: " + actionName);
            }
            return null;
        }
    }
}
