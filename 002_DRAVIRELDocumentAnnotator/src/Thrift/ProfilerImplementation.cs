/*
 * Adapts an IProfiler to the asynchronous Annotator service interface. Each call converts the
 * plain dictionaries and lists into MetaDictionary and StringList, runs the profiler synchronously
 * on the calling thread, converts the result back and returns an already completed Task. The
 * cancellation tokens are not consulted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAVIREL.DocumentAnnotator.Collections;

namespace DRAVIREL.DocumentAnnotator.Thrift
{
    class ProfilerImplementation : Annotator.IAsync
    {
        private readonly IProfiler profiler;
        public ProfilerImplementation(IProfiler profiler)
        {
            // A null profiler is rejected up front, so each method calls it without further
            // checks.
            if (profiler == null)
                throw new ArgumentNullException();
            this.profiler = profiler;
        }

        public Task<Dictionary<string, List<string>>> ProfileText(string document, Dictionary<string, List<string>> addMetaInfo, bool passThrough, bool addBody, CancellationToken cancellationToken = default)
        {
            var parameter = new MetaDictionary();
            // Each value list is wrapped in a new StringList; a null addMetaInfo makes this loop
            // throw NullReferenceException.
            foreach (var pair in addMetaInfo)
            {
                parameter.Add(pair.Key, new StringList(pair.Value));
            }
            var res = profiler.ProfileText(document, parameter, passThrough, addBody);
            // The result values are copied into new lists, so the returned map shares no list with
            // the profiler's result.
            var map = res.ToDictionary(p => p.Key, p => new List<string>(p.Value));
            return Task.FromResult(map);
        }

        public Task<Dictionary<string, List<string>>> ProfileBinary(byte[] body, string contentType, Dictionary<string, List<string>> addMetaInfo, CancellationToken cancellationToken = default)
        {
            var parameter = new MetaDictionary();
            foreach (var pair in addMetaInfo)
            {
                parameter.Add(pair.Key, new StringList(pair.Value));
            }
            var res = profiler.ProfileBinary( body, contentType, parameter);
            var map = res.ToDictionary(p => p.Key, p => new List<string>(p.Value));
            return Task.FromResult(map);
        }

        public Task<Dictionary<string, string>> ExtractText(byte[] body, string contentType, CancellationToken cancellationToken = default)
        {
            // The profiler's dictionary is passed through as it is, without a copy.
            return Task.FromResult<Dictionary<string, string>>(profiler.ExtractText(body, contentType));
        }

        public Task<string> BodyFieldName(CancellationToken cancellationToken = default)
        {
            Trace.TraceInformation("ProfilerImplementation.BodyFieldName");
            return Task.FromResult(profiler.BodyFieldName());
        }
    }
}
