/*
 * Sends a document's title, address and text to the profiling service and returns the returned
 * categories grouped under caller-chosen field names. GetTaxonomy calls setup to build the client
 * on first use, then reuses it until it faults. requestedTaxonomies and customfields are semicolon lists matched
 * by position.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using IxlaTo.DocumentAnnotator;
using System.Collections;
using System.Collections.Generic;
namespace IxlaTo
{
[ComVisible(true),
Guid("3C9DC50C-8D85-4DA3-9ED2-3BA0172A9FA6")]
public class ProcessTaxonomy 
{
public ProcessTaxonomy()
{
Trace("ProcessTaxonomy.ctor");
}
private System.ServiceModel.Channels.Binding binding;
private EndpointAddress endPointAddress;
private IxlaTo.DocumentAnnotator.ProfilerClient client;
public void setup(string webserviceurl)
{
binding = new System.ServiceModel.BasicHttpBinding(System.ServiceModel.BasicHttpSecurityMode.None);
endPointAddress = new EndpointAddress(webserviceurl);
client = new IxlaTo.DocumentAnnotator.ProfilerClient(binding, endPointAddress);

}
public string GetTaxonomy(string webservice, string title, string path, string text, string requestedTaxonomies, string customfields, bool removePrefix)
{
if (client == null || client.State == CommunicationState.Faulted)
{
setup(webservice);
}
try
{
Hashtable metadataresults = new Hashtable();
string[] taxs = requestedTaxonomies.Split(';');
string[] fields = customfields.Split(';');
for (int i = 0; i <= fields.GetUpperBound(0); i++)
{

// A field containing '/' is split, and each segment that is not blank or IGNORE becomes its own
// result key.
if (fields[i].IndexOf('/') == -1)
{
metadataresults[fields[i]] = "";
}
else
{
string[] fieldParts = fields[i].Split('/');
for (int k = 0; k <= fieldParts.GetUpperBound(0); k++)
{
if (fieldParts[k].Trim() != "" && fieldParts[k].ToUpper() != "IGNORE")
{
metadataresults[fieldParts[k]] = "";
}
}
}

}
MetaDictionary addMetaInfo = new MetaDictionary();

addMetaInfo.Add("title", new StringList { title });
addMetaInfo.Add("url", new StringList { path });
MetaDictionary metadata = client.ProfileText(text, addMetaInfo, false, false);
foreach (KeyValuePair<string, StringList> entry in metadata)
{
Trace("Metadata key: {0}", entry.Key);
foreach (string item in entry.Value)
{
Trace("Metadata value: {0}", item);
}
// The category match ignores case. If several entries match, the last one wins. The index is also
// used on fields, so fields needs at least as many entries as taxs.
int taxoffset = -1;
for (int i = 0; i <= taxs.GetUpperBound(0); i++)
{
if (taxs[i].ToUpper() == entry.Key.ToUpper())
{
taxoffset = i;
}
}
if (taxoffset != -1)
{
foreach (string value in entry.Value)
{
if (removePrefix)
{
metadataresults[fields[taxoffset]] =
Convert.ToString(metadataresults[fields[taxoffset]]) + value.Substring(value.LastIndexOf('/') + 1) + ";";
}
else
{
string[] fieldelements = fields[taxoffset].Split('/');
string[] valueParts = value.Split('/');
// Each part of the value goes to the field segment at the same position. For example, field
// "Region/Country" with value "Europe/France" adds "Europe;" to Region and "France;" to Country.
// Value parts beyond the field's depth are dropped.
for (int k = 0; k <= fieldelements.GetUpperBound(0); k++)
{
if (fieldelements[k].Trim() != "" && fieldelements[k].ToUpper() != "IGNORE")
{
if (valueParts.GetUpperBound(0) >= k)
{
if (valueParts[k] != "")
{
metadataresults[fieldelements[k]] =
Convert.ToString(metadataresults[fieldelements[k]]) + valueParts[k] + ";";
}
}
}

}
}

}
}
}
string returnval = "";
foreach (String metakey in metadataresults.Keys)
{
// Every pre-seeded key is output, even when its value is empty. Prepending reverses the
// Hashtable's enumeration order, which has no guaranteed order.
returnval = "#" + metakey + ":" + metadataresults[metakey] + returnval;
}
return returnval;
}
catch (Exception ex)
{
// Any failure returns the error text, plus the full inner exception, in place of a result.
return ex.Message + (ex.InnerException != null ? ex.InnerException.ToString() : "");
}
}
static void Trace(string message, params object[] args)
{
System.Diagnostics.Trace.TraceInformation(message, args);
}
}
}
