/*
 * Keeps an in-memory set of named taxonomies, loaded from the "repository" folder under the
 * program data directory, and writes their changes back to one ".artx" file per taxonomy. One
 * reader-writer lock guards the name-to-taxonomy map, while pending import jobs and cached editors
 * each have their own monitor lock. An import takes two calls: ImportFile parses and validates the
 * data and parks it as a job, then StartFileImport takes that job, replaces or merges it into the
 * set, and saves it. Imports, renames, deletes and activation changes raise TermSetChangeHandler
 * only after the lock is released, and the per-taxonomy active flags live in the config manager,
 * keyed by taxonomy name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Diagnostics;
using ObvaTor.Core.Composition;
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
        /// <summary>
        /// With NoRecursion, a thread that already holds lck must not call WithReadLock or
        /// WithWriteLock again; that is why GetTaxonomy and SaveTaxonomy take no lock and are only
        /// called from inside a locked block.
        /// </summary>
        private readonly ReaderWriterLockSlim lck = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// One editor per Taxonomy instance, guarded by locking the dictionary itself; a taxonomy
        /// replaced by an overwriting import is a new instance and so a new key.
        /// </summary>
        private readonly Dictionary<Taxonomy, TaxonomyEditor> editors = new Dictionary<Taxonomy, TaxonomyEditor>();
        /// <summary>
        /// Parsed imports waiting for StartFileImport, keyed by the job id ImportFile hands out;
        /// guarded by locking the dictionary itself.
        /// </summary>
        private readonly Dictionary<Guid, ImportJob> importJobs = new Dictionary<Guid, ImportJob>();
        private readonly IConfigManager configManager = ServiceLocator.GetConfigManager();

        public TaxonomyManager()
        {
            var programDataDir = Utils.GetProgramDataDir();
            taxonomiesDir = Path.Combine(programDataDir, "repository");
            Trace.TraceInformation("Loading taxonomies from directory " + taxonomiesDir);
            foreach (var tx in LoadTaxonomies(taxonomiesDir))
            {
                foreach (var n in CommonUtils.GetAllNodes(tx))
                {
                    // Nodes read without an id get a fresh Guid, so later lookups by id (merging,
                    // partial queries) can tell them apart.
                    if (n.Id == Guid.Empty)
                        n.Id = Guid.NewGuid();
                }
                // When two files hold the same name, the first one enumerated is kept and the
                // other is only logged.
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
            var job = new ImportJob { Overwrite = importMessage.Overwrite, Merge = importMessage.Merge };
            try
            {
                // Any failure in parsing, name fixing or the path check becomes a Success=false
                // response carrying the exception message, rather than an exception.
                job.Taxonomy = TaxonomySerializer.Load(importMessage.Data, importMessage.FileName).Taxonomy;
                job.Taxonomy.Name = CommonUtils.FixTaxonomyName(job.Taxonomy.Name, importMessage.FileName);
                // Called only for its check: a name that would resolve outside the repository
                // folder throws here and refuses the import.
                GetTaxonomyFilePath(job.Taxonomy.Name);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Import of {0} refused: {1}", importMessage.FileName, e);
                return new ImportTaxonomyResponseMessage { Success = false, ErrorMessage = e.Message };
            }
            var exists = false;
            // This check is made now, but the set may change before StartFileImport runs, and that
            // method looks the name up again on its own.
            WithReadLock(() => exists = taxonomies.ContainsKey(job.Taxonomy.Name));
            // An existing name is refused only when neither Overwrite nor Merge is set; Merge
            // alone leads StartFileImport into the merge branch, because that method tests only
            // Overwrite.
            if (exists && !job.Overwrite && !job.Merge)
            {
                return new ImportTaxonomyResponseMessage
                {
                    Success = false,
                    TaxonomyName = job.Taxonomy.Name,
                    ErrorMessage = "Taxonomy " + job.Taxonomy.Name + " already exists",
                };
            }
            var jobId = Guid.NewGuid();
            lock (importJobs)
            {
                importJobs.Add(jobId, job);
            }
            return new ImportTaxonomyResponseMessage
            {
                Success = true,
                TaxonomyName = job.Taxonomy.Name,
                ImportJobId = jobId,
            };
        }

        public void StartFileImport(Guid importJobId)
        {
            ImportJob job;
            lock (importJobs)
            {
                // Removing the job under the same lock means each id can be started once; a second
                // call, or an id that was never issued, throws ArgumentException.
                if (!importJobs.TryGetValue(importJobId, out job))
                    throw new ArgumentException(string.Format("Import job {0} not found", importJobId));
                importJobs.Remove(importJobId);
            }
            var tx = job.Taxonomy;
            // Ids are filled in outside the write lock because the imported tree is not yet shared
            // with other threads.
            foreach (var n in CommonUtils.GetAllNodes(tx))
            {
                if (n.Id == Guid.Empty)
                    n.Id = Guid.NewGuid();
            }
            WithWriteLock(() =>
            {
                var old = GetTaxonomy(tx.Name);
                // node ids stay unique across all taxonomies: ids of the others are not taken over
                var usedIds = new HashSet<Guid>(taxonomies.Values.Where(t => t != old)
                    .SelectMany(t => CommonUtils.GetAllNodes(t).Skip(1)).Select(n => n.Id));
                // Worked case: old holds A(id1) with child B(id2), the import holds A'(id1) with
                // child C(id3); A takes A''s name, description and rule, B stays, and C is added
                // under A, keeping id3 unless another taxonomy uses it. With Overwrite, or with no
                // old taxonomy, the import replaces the entry as a whole.
                if (old != null && !job.Overwrite)
                {
                    MergeNodes(old, old, tx.Nodes, usedIds);
                }
                else
                {
                    // TakeUnusedId adds each kept id to the set, so an id already used by another
                    // taxonomy, or by an earlier node of this same import, is replaced with a new
                    // Guid.
                    foreach (var n in CommonUtils.GetAllNodes(tx).Skip(1))
                        TakeUnusedId(n, usedIds);
                    // Assignment replaces any existing entry; an editor created for the previous
                    // instance stays keyed to that instance.
                    taxonomies[tx.Name] = tx;
                }
                // After a merge the name still maps to old, so the merged tree is what gets
                // written.
                SaveTaxonomy(tx.Name);
            });
            // Raised outside the write lock, with TaxonomyAdded for both the replace and the merge
            // case.
            if (TermSetChangeHandler != null)
            {
                TermSetChangeHandler(this, new TaxonomySetChangedEventArgs(tx.Name, TaxonomySetChangeType.TaxonomyAdded));
            }
        }

        /// <summary>
        /// An imported node whose id the taxonomy holds is merged into that node, any other is added under the parent.
        /// </summary>
        private static void MergeNodes(Taxonomy taxonomy, TaxonomyNode parent, List<TaxonomyNode> imported, HashSet<Guid> usedIds)
        {
            foreach (var node in imported)
            {
                // The lookup spans the whole taxonomy, not just the parent's children, so a
                // matched node is updated where it already sits and its imported children are
                // merged under that spot. Each imported node costs a full walk of the taxonomy.
                var target = CommonUtils.GetAllNodes(taxonomy).Skip(1).FirstOrDefault(n => n.Id == node.Id);
                if (target != null)
                {
                    target.Name = node.Name;
                    target.Description = node.Description;
                    target.Rule = node.Rule;
                }
                else
                {
                    // The lookup above found no node with this id in the taxonomy, so only ids
                    // from other taxonomies or from nodes added earlier in this merge can clash
                    // here.
                    TakeUnusedId(node, usedIds);
                    // Only name, description and rule are copied; the imported children are
                    // brought in by the recursive call, not attached directly.
                    target = new TaxonomyNode { Id = node.Id, Name = node.Name, Description = node.Description, Rule = node.Rule };
                    parent.Nodes.Add(target);
                }
                MergeNodes(taxonomy, target, node.Nodes, usedIds);
            }
        }

        /// <summary>
        /// HashSet.Add returns false for an id already present; that node then gets a new Guid,
        /// which is not itself added to the set.
        /// </summary>
        private static void TakeUnusedId(TaxonomyNode node, HashSet<Guid> usedIds)
        {
            if (!usedIds.Add(node.Id))
                node.Id = Guid.NewGuid();
        }

        public QueryJobProgressResult QueryJobProgress(Guid jobId)
        {
            // Returns Completed at 100 percent for any id, known or not; StartFileImport finishes
            // its work within the call.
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
                    // Throws for a name that would leave the repository folder, before anything is
                    // added.
                    GetTaxonomyFilePath(taxonomyName);
                    // Creation and modification share one timestamp and one user.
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
                    // A name already in use makes Dictionary.Add throw; the exception leaves the
                    // write lock and no file is written.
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
                // The new name's file path is validated before any state changes.
                GetTaxonomyFilePath(newName);
                // An unknown old name throws KeyNotFoundException here.
                var tx = taxonomies[oldName];
                // a name in use throws here, before the taxonomy leaves its old name
                taxonomies.Add(newName, tx);
                taxonomies.Remove(oldName);
                tx.Name = newName;
                // deleted first: where file names ignore case, a new name that differs only in case is the same file
                File.Delete(GetTaxonomyFilePath(oldName));
                SaveTaxonomy(tx.Name);
                // Active state is stored under the taxonomy name, so the entry is moved from
                // oldName to newName; nothing is written when the old name had no entry.
                var props = configManager.GetTaxonomyProperties(oldName);
                if (props != null)
                {
                    var allProps = configManager.GetAllTaxonomyProperties();
                    allProps.Remove(oldName);
                    configManager.SetAllTaxonomyProperties(allProps);
                    // saves the bulk change with the new name's entry
                    configManager.SetTaxonomyProperties(newName, props);
                }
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
                // The path is resolved before removal, so a name that fails the path check throws
                // while the map is still unchanged.
                var fname = GetTaxonomyFilePath(name);
                taxonomies.Remove(name);
                File.Delete(fname);
                res = new BeginDeleteResult
                {
                    Success = true,
                    JobId = Guid.NewGuid(),
                };
            });
            // listeners read the taxonomies again, so they are told after the lock is released
            if (res.Success && TermSetChangeHandler != null)
            {
                TermSetChangeHandler(this, new TaxonomySetChangedEventArgs(name, TaxonomySetChangeType.TaxonomyDeleted));
            }
            return res;
        }

        public BasicServiceMethodResult Deactivate(string name)
        {
            return SetActive(name, false);
        }

        public BasicServiceMethodResult Activate(string name)
        {
            return SetActive(name, true);
        }

        private BasicServiceMethodResult SetActive(string name, bool active)
        {
            Taxonomy tx = null;
            WithWriteLock(() =>
            {
                tx = GetTaxonomy(name);
                if (tx != null)
                {
                    // Without stored properties, a new entry is built from the taxonomy's id and
                    // language, so the first toggle creates the config entry.
                    var props = configManager.GetTaxonomyProperties(name) ?? new TaxonomyProperties { Id = tx.Id, Language = tx.Language };
                    props.Active = active;
                    configManager.SetTaxonomyProperties(name, props);
                }
            });
            // An unknown name returns a failure and raises no event.
            if (tx == null)
            {
                return new BasicServiceMethodResult { Success = false, ErrorMessage = "Taxonomy " + name + " not found" };
            }
            if (TermSetChangeHandler != null)
            {
                TermSetChangeHandler(this, new TaxonomySetChangedEventArgs(name,
                    active ? TaxonomySetChangeType.TaxonomyEnabled : TaxonomySetChangeType.TaxonomyDisabled));
            }
            return new BasicServiceMethodResult
            {
                Success = true,
            };
        }

        private bool IsActive(string name)
        {
            var props = configManager.GetTaxonomyProperties(name);
            // A taxonomy with no stored properties counts as active.
            return props == null || props.Active;
        }

        public GetTaxonomyNamesResult GetAllTaxonomyNames()
        {
            GetTaxonomyNamesResult res = null;
            WithReadLock(() =>
            {
                // The names are copied to a list while the lock is held, so the result does not
                // reflect later changes.
                var names = taxonomies.Select(p => p.Key).ToList();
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
            GetTaxonomyNamesResult res = null;
            WithReadLock(() =>
            {
                // IsActive queries the config manager once per name while the read lock is held.
                res = new GetTaxonomyNamesResult
                {
                    Success = true,
                    Names = taxonomies.Keys.Where(IsActive).ToList()
                };
            });
            return res;
        }

        public Taxonomy GetTaxonomyByName(string taxonomyName)
        {
            Taxonomy taxonomy = null;
            WithReadLock(() =>
            {
                // Unlike the other lookups, a missing name throws KeyNotFoundException from the
                // indexer instead of returning a failure result; the caller gets the shared
                // instance, not a copy.
                taxonomy = taxonomies[taxonomyName];
            });
            return taxonomy;
        }

        public ReturnTaxonomyDataMessage DownloadTaxonomy(GetTaxonomyDataMessage taxonomyName)
        {
            byte[] data = null;
            WithReadLock(() =>
            {
                // Serialized while the read lock is held, so no change made under the write lock
                // can land midway.
                var tx = GetTaxonomy(taxonomyName.TaxonomyName);
                if (tx != null)
                    data = TaxonomySerializer.SerializeAsUTF8Bytes(tx);
            });
            // data stays null only when the name was not found; the failure result then carries an
            // empty stream.
            if (data == null)
            {
                return new ReturnTaxonomyDataMessage
                {
                    Success = false,
                    TaxonomyName = taxonomyName.TaxonomyName,
                    ErrorMessage = "Taxonomy " + taxonomyName.TaxonomyName + " not found",
                    TaxonomyData = new MemoryStream(),
                };
            }
            return new ReturnTaxonomyDataMessage
            {
                Success = true,
                TaxonomyName = taxonomyName.TaxonomyName,
                TaxonomyData = new MemoryStream(data),
            };
        }

        public ReturnPartialTaxonomiesMessage GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage termsIds)
        {
            // A null id list is treated as empty, which yields no taxonomies and a term count of
            // zero.
            var ids = new HashSet<Guid>(termsIds.TermIds ?? new Guid[0]);
            var partialTaxonomies = new List<Taxonomy>();
            var termCount = 0;
            WithReadLock(() =>
            {
                foreach (var tx in taxonomies.Values)
                {
                    var count = 0;
                    // The search starts at the taxonomy's child nodes, so the taxonomy's own id
                    // never counts as a match.
                    var nodes = GetPartialNodes(tx.Nodes, ids, ref count);
                    // Taxonomies with no matching node are left out rather than returned with an
                    // empty tree.
                    if (count > 0)
                    {
                        partialTaxonomies.Add(new Taxonomy
                        {
                            Id = tx.Id,
                            Name = tx.Name,
                            Description = tx.Description,
                            Language = tx.Language,
                            CreatedBy = tx.CreatedBy,
                            Created = tx.Created,
                            ModifiedBy = tx.ModifiedBy,
                            Modified = tx.Modified,
                            Nodes = nodes,
                        });
                        termCount += count;
                    }
                }
            });
            // note that we cannot return null as the deserialization fails in this case!
            return new ReturnPartialTaxonomiesMessage
            {
                Success = true,
                PartialTaxonomies = partialTaxonomies,
                TermCount = termCount
            };
        }

        /// <summary>
        /// Copies of the nodes with one of the ids and of the nodes above them.
        /// </summary>
        private static List<TaxonomyNode> GetPartialNodes(IEnumerable<TaxonomyNode> nodes, HashSet<Guid> ids, ref int count)
        {
            var partialNodes = new List<TaxonomyNode>();
            foreach (var node in nodes)
            {
                // Children are pruned first, so a node is kept when it matches or has any kept
                // descendant. Example: top node R with children A and D, A with child B, ids {B}:
                // B is kept with count 1, A and R are kept as its ancestors, D is dropped, giving
                // R→A→B.
                var children = GetPartialNodes(node.Nodes, ids, ref count);
                var wanted = ids.Contains(node.Id);
                if (wanted)
                    count++;
                if (wanted || children.Count > 0)
                {
                    partialNodes.Add(new TaxonomyNode
                    {
                        Id = node.Id,
                        Name = node.Name,
                        Description = node.Description,
                        Rule = node.Rule,
                        Nodes = children,
                    });
                }
            }
            return partialNodes;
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
                    // An unknown name throws ArgumentException rather than returning a result.
                    if (!taxonomies.TryGetValue(taxonomyName, out tx))
                        throw new ArgumentException(string.Format("Taxonomy {0} not found", taxonomyName));
                    // The read lock lets several callers in at once, so the editor cache needs its
                    // own monitor to keep one taxonomy from getting two editors.
                    lock (editors)
                    {
                        if (!editors.TryGetValue(tx, out editor))
                        {
                            editor = new TaxonomyEditor(tx);
                            editors.Add(tx, editor);
                            // Each editor's TaxonomyChanged event leads to OnTaxonomyChanged,
                            // which writes that taxonomy's file.
                            editor.TaxonomyChanged += OnTaxonomyChanged;
                        }
                    }
                });
            return editor;
        }

        public event TaxonomySetChangeHandler TermSetChangeHandler;

        private static IEnumerable<Taxonomy> LoadTaxonomies(string dir)
        {
            // Every file in the folder is read, whatever its extension; because of yield, loading
            // happens while the constructor iterates.
            foreach (var fname in Directory.GetFiles(dir))
            {
                Trace.TraceInformation("Loading file " + fname);
                var fileContent = TaxonomySerializer.Load(fname);
                // Content flagged as licenced is skipped and never enters the set.
                if (!fileContent.Licenced)
                    yield return fileContent.Taxonomy;
            }
        }

        private void OnTaxonomyChanged(object sender, TaxonomyChangeEventArgs eventArgs)
        {
            Trace.TraceInformation("TaxonomyManager.OnTaxonomyChanged ChangeType={0}", eventArgs.ChangeType);
            // The save runs under the read lock: it changes no shared map, and the lock keeps
            // renames and deletes, which need the write lock, out while the file is written.
            WithReadLock(() =>
                {
                    // the taxonomy has been modified
                    SaveTaxonomy(eventArgs.TaxonomyName);
                });
        }

        private void SaveTaxonomy(string name)
        {
            // Unknown names are ignored, so nothing is written for a taxonomy that has been
            // removed.
            var tx = GetTaxonomy(name);
            if (tx != null)
            {
                var fname = GetTaxonomyFilePath(name);
                TaxonomySerializer.Save(tx, fname);
            }
        }

        private string GetTaxonomyFilePath(string name)
        {
            // Example: with the folder at C:\data\repository, "a" resolves to
            // C:\data\repository\a.artx and passes, while "..\b" resolves to C:\data\b.artx and
            // "sub\c" to C:\data\repository\sub\c.artx; both of those fail the directory
            // comparison and throw.
            var baseDir = Path.GetFullPath(taxonomiesDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var path = Path.GetFullPath(Path.Combine(taxonomiesDir, name + ".artx"));
            // The directory comparison ignores case.
            if (!string.Equals(Path.GetDirectoryName(path), baseDir, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("Invalid taxonomy name {0}", name));
            return path;
        }

        private Taxonomy GetTaxonomy(string name)
        {
            Taxonomy res;
            // Returns null for an unknown name where the map's indexer would throw; callers hold
            // lck.
            if (taxonomies.TryGetValue(name, out res))
                return res;
            return null;
        }

        private TaxonomyInfo GetInfo(Taxonomy taxonomy)
        {
            return new TaxonomyInfo
            {
                Name = taxonomy.Name,
                Id = taxonomy.Id,
                Active = IsActive(taxonomy.Name),
                Licenced = false,
                Description = taxonomy.Description,
                CreatedDate = taxonomy.Created,
                LastModifiedDate = taxonomy.Modified,
            };
        }

        /// <summary>
        /// An import parsed by ImportFile together with the caller's Overwrite and Merge choices,
        /// held until StartFileImport takes it.
        /// </summary>
        private class ImportJob
        {
            public Taxonomy Taxonomy;
            public bool Overwrite;
            public bool Merge;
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
