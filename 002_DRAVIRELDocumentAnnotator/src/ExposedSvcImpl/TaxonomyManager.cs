using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Diagnostics;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.TaxonomyManager;
using ObvaTor.Core.Utils;
using Trace = System.Diagnostics.Trace;

namespace DRAVIREL.DocumentAnnotator.ExposedSvcImpl
{
    class TaxonomyManager : ITaxonomyManagerEx
    {
        private readonly string taxonomiesDir;
        private readonly Dictionary<string, Taxonomy> taxonomies = new Dictionary<string, Taxonomy>();
        private readonly ReaderWriterLockSlim lck = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private readonly Dictionary<Taxonomy, TaxonomyEditor> editors = new Dictionary<Taxonomy, TaxonomyEditor>();

        public TaxonomyManager()
        {
            var programDataDir = Utils.GetProgramDataDir();
            taxonomiesDir = Path.Combine(programDataDir, "repository");
            Trace.TraceInformation("Loading taxonomies from directory " + taxonomiesDir);
            foreach (var tx in LoadTaxonomies(taxonomiesDir))
            {
                foreach (var n in CommonUtils.GetAllNodes(tx))
                {
                    if (n.Id == Guid.Empty)
                        n.Id = Guid.NewGuid();
                }
                if (!taxonomies.ContainsKey(tx.Name))
                {
                    taxonomies.Add(tx.Name, tx);
                }
                else
                {
                    Trace.TraceWarning("Taxonomy {0} already added", tx.Name);
                }
            }
        }

        public ImportTaxonomyResponseMessage ImportFile(ImportTaxonomyFileMessage importMessage)
        {
            throw new NotImplementedException();
        }

        public void StartFileImport(Guid importJobId)
        {
            throw new NotImplementedException();
        }

        public QueryJobProgressResult QueryJobProgress(Guid jobId)
        {
            return new QueryJobProgressResult
            {
                Success = true,
                ProgressPercentage = 100,
                State = QueryJobProgressResult.ImportJobState.Completed,
            };
        }

        public EditNodeResult CreateNew(string taxonomyName, string creatorName)
        {
            WithWriteLock(() =>
                {
                    GetTaxonomyFilePath(taxonomyName);
                    var dt = DateTime.Now;
                    var txNew = new Taxonomy
                        {
                            Name = taxonomyName,
                            Id = Guid.NewGuid(),
                            CreatedBy = creatorName,
                            Created = dt,
                            ModifiedBy = creatorName,
                            Modified = dt,
                        };
                    taxonomies.Add(txNew.Name, txNew);
                    SaveTaxonomy(txNew.Name);
                });
            return new EditNodeResult
            {
                Success = true,
            };
        }

        public EditNodeResult Rename(string oldName, string newName)
        {
            WithWriteLock(() =>
            {
                GetTaxonomyFilePath(newName);
                var tx = taxonomies[oldName];
                taxonomies.Remove(oldName);
                tx.Name = newName;
                taxonomies.Add(tx.Name, tx);
                SaveTaxonomy(tx.Name);
            });
            if (TermSetChangeHandler != null)
            {
                TermSetChangeHandler(this, new TaxonomySetChangedEventArgs(newName, oldName, TaxonomySetChangeType.TaxonomyRenamed));
            }
            return new EditNodeResult
            {
                Success = true,
            };
        }

        public BeginDeleteResult BeginDelete(string name)
        {
            BeginDeleteResult res = null;
            WithWriteLock(() =>
            {
                if (!taxonomies.ContainsKey(name))
                {
                    res = new BeginDeleteResult
                    {
                        Success = false,
                        ErrorMessage = "Taxonomy not found",
                    };
                    return;
                }
                var fname = GetTaxonomyFilePath(name);
                taxonomies.Remove(name);
                File.Delete(fname);
                if (TermSetChangeHandler != null)
                {
                    TermSetChangeHandler(this, new TaxonomySetChangedEventArgs(name, TaxonomySetChangeType.TaxonomyDeleted));
                }
                res = new BeginDeleteResult
                {
                    Success = true,
                    JobId = Guid.NewGuid(),
                };
            });
            return res;
        }

        public BasicServiceMethodResult Deactivate(string name)
        {
            return new BasicServiceMethodResult
            {
                Success = true,
            };
        }

        public BasicServiceMethodResult Activate(string name)
        {
            return new BasicServiceMethodResult
            {
                Success = true,
            };
        }

        public GetTaxonomyNamesResult GetAllTaxonomyNames()
        {
            GetTaxonomyNamesResult res = null;
            WithReadLock(() =>
            {
                var names = taxonomies.Select(p => p.Key);
                res = new GetTaxonomyNamesResult
                {
                    Success = true,
                    Names = names
                };
            });
            return res;
        }

        public GetTaxonomyNamesResult GetActiveTaxonomyNames()
        {
            return GetAllTaxonomyNames();
        }

        public Taxonomy GetTaxonomyByName(string taxonomyName)
        {
            Taxonomy taxonomy = null;
            WithReadLock(() =>
            {
                taxonomy = taxonomies[taxonomyName];
            });
            return taxonomy;
        }

        public ReturnTaxonomyDataMessage DownloadTaxonomy(GetTaxonomyDataMessage taxonomyName)
        {
            throw new NotImplementedException();
        }

        public ReturnPartialTaxonomiesMessage GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage termsIds)
        {
            // note that we cannot return null as the deserialization fails in this case!
            return new ReturnPartialTaxonomiesMessage
            {
                Success = true,
                PartialTaxonomies = new List<Taxonomy>(0),
                TermCount = 0
            };
        }

        public GetTaxonomyInfosResult GetTaxonomyInfos()
        {
            var txInfos = new List<TaxonomyInfo>();
            WithReadLock(() =>
                {
                    foreach (var pair in taxonomies)
                    {
                        txInfos.Add(GetInfo(pair.Value));
                    }
                });
            return new GetTaxonomyInfosResult
                {
                    Success = true,
                    TaxonomyInfos = txInfos
                };
        }

        public GetTaxonomyInfoResult GetTaxonomyInfo(string name)
        {
            GetTaxonomyInfoResult res = null;
            WithReadLock(() =>
            {
                var tx = GetTaxonomy(name);
                if (tx != null)
                {
                    res = new GetTaxonomyInfoResult
                    {
                        Success = true,
                        TaxonomyInfo = GetInfo(tx)
                    };
                }
                else
                {
                    res = new GetTaxonomyInfoResult
                    {
                        Success = false,
                        ErrorMessage = "Taxonomy " + name + " not found"
                    };
                }
            });
            return res;
        }

        public void ReloadLicence()
        {
            throw new NotImplementedException();
        }

        public TaxonomyManagerDebugInfo GetDebugInfo()
        {
            throw new NotImplementedException();
        }

        public ITaxonomyEditor CreateEditor(string taxonomyName)
        {
            TaxonomyEditor editor = null;
            WithReadLock(() =>
                {
                    Taxonomy tx;
                    if (!taxonomies.TryGetValue(taxonomyName, out tx))
                        throw new ArgumentException(string.Format("Taxonomy {0} not found", taxonomyName));
                    lock (editors)
                    {
                        if (!editors.TryGetValue(tx, out editor))
                        {
                            editor = new TaxonomyEditor(tx);
                            editors.Add(tx, editor);
                            editor.TaxonomyChanged += OnTaxonomyChanged;
                        }
                    }
                });
            return editor;
        }

        public event TaxonomySetChangeHandler TermSetChangeHandler;

        private static IEnumerable<Taxonomy> LoadTaxonomies(string dir)
        {
            foreach (var fname in Directory.GetFiles(dir))
            {
                Trace.TraceInformation("Loading file " + fname);
                var fc = TaxonomySerializer.Load(fname);
                if (!fc.Licenced)
                    yield return fc.Taxonomy;
            }
        }

        private void OnTaxonomyChanged(object sender, TaxonomyChangeEventArgs eventArgs)
        {
            Trace.TraceInformation("TaxonomyManager.OnTaxonomyChanged ChangeType={0}", eventArgs.ChangeType);
            WithReadLock(() =>
                {
                    // the taxonony has been modified
                    SaveTaxonomy(eventArgs.TaxonomyName);
                });
        }

        private void SaveTaxonomy(string name)
        {
            var tx = GetTaxonomy(name);
            if (tx != null)
            {
                var fname = GetTaxonomyFilePath(name);
                TaxonomySerializer.Save(tx, fname);
            }
        }

        private string GetTaxonomyFilePath(string name)
        {
            var baseDir = Path.GetFullPath(taxonomiesDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var path = Path.GetFullPath(Path.Combine(taxonomiesDir, name + ".artx"));
            if (!string.Equals(Path.GetDirectoryName(path), baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("Invalid taxonomy name {0}", name));
            return path;
        }

        private Taxonomy GetTaxonomy(string name)
        {
            Taxonomy res;
            if (taxonomies.TryGetValue(name, out res))
                return res;
            return null;
        }

        private static TaxonomyInfo GetInfo(Taxonomy taxonomy)
        {
            return new TaxonomyInfo
            {
                Name = taxonomy.Name,
                Id = taxonomy.Id,
                Active = true,
                Licenced = false,
                Description = taxonomy.Description,
                CreatedDate = taxonomy.Created,
                LastModifiedDate = taxonomy.Modified,
            };
        }

        private void WithReadLock(Action code)
        {
            CodeGuard.WithReadLock(lck, code);
        }

        private void WithWriteLock(Action code)
        {
            CodeGuard.WithWriteLock(lck, code);
        }
    }
}
