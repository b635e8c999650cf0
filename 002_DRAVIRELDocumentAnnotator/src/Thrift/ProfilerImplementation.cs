using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DRAVIREL.DocumentAnnotator.Collections;

namespace DRAVIREL.DocumentAnnotator.Thrift
{
    class ProfilerImplementation : Annotator.Iface
    {
        private readonly IProfiler profiler;
        public ProfilerImplementation(IProfiler profiler)
        {
            if (profiler == null)
                throw new ArgumentNullException();
            this.profiler = profiler;
        }

        public Dictionary<string, List<string>> ProfileText(string document, Dictionary<string, List<string>> addMetaInfo, bool passThrough, bool addBody)
        {
            var parameter = new MetaDictionary();
            foreach (var pair in addMetaInfo)
            {
                parameter.Add(pair.Key, new StringList(pair.Value));
            }
            var res = profiler.ProfileText(document, parameter, passThrough, addBody);
            var map = res.ToDictionary(p => p.Key, p => new List<string>(p.Value));
            return map;
        }

        public Dictionary<string, List<string>> ProfileBinary(byte[] body, string contentType, Dictionary<string, List<string>> addMetaInfo)
        {
            var parameter = new MetaDictionary();
            foreach (var pair in addMetaInfo)
            {
                parameter.Add(pair.Key, new StringList(pair.Value));
            }
            var res = profiler.ProfileBinary( body, contentType, parameter);
            var map = res.ToDictionary(p => p.Key, p => new List<string>(p.Value));
            return map;
        }

        public Dictionary<string, string> ExtractText(byte[] body, string contentType)
        {
            return profiler.ExtractText(body, contentType);
        }

        public string BodyFieldName()
        {
            Trace.TraceInformation("ProfilerImplementation.BodyFieldName");
            return profiler.BodyFieldName();
        }
    }
}
