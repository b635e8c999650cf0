// The Thrift face of the profiler; ProfilerImplementation implements it.
namespace netstd DRAVIREL.DocumentAnnotator.Thrift

service Annotator {
  map<string, list<string>> ProfileText(1: string document, 2: map<string, list<string>> addMetaInfo, 3: bool passThrough, 4: bool addBody),
  map<string, list<string>> ProfileBinary(1: binary body, 2: string contentType, 3: map<string, list<string>> addMetaInfo),
  map<string, string> ExtractText(1: binary body, 2: string contentType),
  string BodyFieldName()
}
