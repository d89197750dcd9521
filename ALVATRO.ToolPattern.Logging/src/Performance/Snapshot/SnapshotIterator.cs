/*
 * Walks a record array sorted by module, type, method, target and point, grouping contiguous runs
 * into module, type and method elements. The elements share one cursor: a method's Position
 * forwards to its type, and a type's forwards to its module. Enumerating types or methods
 * therefore moves the enclosing module's cursor. Each enumerator yields an element before scanning
 * past its run, so a caller can nest GetTypes, GetMethods and GetRecords inside the outer loop.
 * When the outer loop resumes, it continues from wherever the inner loops left the cursor.
 */
using System.Collections.Generic;
using ALVATRO.ToolPattern.Logging.Performance.Data;

namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// The snapshot iterator.
    /// </summary>
    public class SnapshotIterator
    {
        #region Private readonly fields

        /// <summary>
        /// Must be sorted by the record comparison; every run search below relies on equal names
        /// being adjacent.
        /// </summary>
        private readonly PerformanceLogRecord[] records;

      #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotIterator"/> class.
        /// </summary>
        internal SnapshotIterator(PerformanceLogRecord[] records)
        {
            this.records = records;
        }

        /// <summary>
        /// Gets names of the modules in the snapshot
        /// </summary>
        public IEnumerable<SnapshotModuleElement> GetModules()
        {
            // An empty array yields no modules.
            for (int index = 0; index < records.Length;)
            {
                // Create new module.
                SnapshotModuleElement module = new SnapshotModuleElement
                {
                    Name = records[index].ModuleName, 
                    RangeBegin = index, 
                    Position = index
                };
                yield return module;

                // If the caller already exhausted GetTypes for this module, Position is already
                // past the run and this loop does nothing. For [A/T1, A/T1, A/T2, B/T3], module A
                // starts at 0, the loop stops at 3, and B is yielded next.
                while (module.Position < records.Length &&
                    module.Name.Equals(records[module.Position].ModuleName))
                {
                    module.Position++;
                }

                index = module.Position;
            }
        }

        /// <summary>
        /// Gets type names in the current <see cref="SnapshotModuleElement"/> instance.
        /// </summary>
        public IEnumerable<SnapshotTypeElement> GetTypes(SnapshotModuleElement module)
        {
            // Starting from RangeBegin resets the shared module cursor, so types can be listed
            // again for the same module.
            int index = module.RangeBegin;
            for (module.Position = index;
                module.Position < records.Length; )
            {
                // The provided module check.
                if (records[module.Position].ModuleName != module.Name)
                {
                    // Reaching the next module's first record ends the type list: in the example
                    // above, index 3 (module B) stops GetTypes(A) after T1 at 0 and T2 at 2.
                    yield break;
                }

                // Create new type.
                SnapshotTypeElement type = new SnapshotTypeElement
                {
                    Name = records[index].TypeName, 
                    Module = module,
                    RangeBegin = index, 
                    Position = index
                };
                yield return type;

                while (type.Position < records.Length &&
                    records[type.Position].ModuleName == module.Name &&
                    records[type.Position].TypeName == records[index].TypeName)
                {
                    // Advancing type.Position also advances the module's Position, because the two
                    // share one cursor.
                    type.Position++;
                }

                index = type.Position;
            }
        }

        /// <summary>
        /// Gets method name in the provided full type name.
        /// </summary>
        public IEnumerable<SnapshotMethodElement> GetMethods(SnapshotTypeElement type)
        {
            // Same run walk as GetTypes, one level down, bounded by both the module name and the
            // type name.
            int index = type.RangeBegin;
            for (type.Position = index;
                type.Position < records.Length; )
            {
                // The provided type check.
                if (records[type.Position].ModuleName != type.Module.Name ||
                    records[type.Position].TypeName != type.Name)
                {
                    yield break;
                }

                // Create new method.
                SnapshotMethodElement method = new SnapshotMethodElement
                {
                    Name = records[index].MethodName,
                    DeclaringType = type,
                    RangeBegin = index,
                    Position = index
                };
                yield return method;

                while (method.Position < records.Length &&
                    records[method.Position].ModuleName == type.Module.Name &&
                    records[method.Position].TypeName == type.Name &&
                    records[method.Position].MethodName == records[index].MethodName)
                {
                    method.Position++;
                }

                index = method.Position;
            }
        }

        /// <summary>
        /// Gets records for the provided method.
        /// </summary>
        public IEnumerable<PerformanceLogRecord> GetRecords(SnapshotMethodElement method)
        {
            // Records of one method are consecutive and differ only by target or logging point, so
            // they are yielded in that sorted order.
            method.Position = method.RangeBegin;

            while (method.Position < records.Length)
            {
                PerformanceLogRecord record = records[method.Position];

                if (record.MethodName != method.Name ||
                    record.TypeName != method.DeclaringType.Name ||
                    record.ModuleName != method.DeclaringType.Module.Name)
                {
                    yield break;
                }

                yield return record;

                method.Position++;
            }
        }

        /// <summary>
        /// Gets all records in the snapshot.
        /// </summary>
        public IEnumerable<PerformanceLogRecord> GetAllRecords()
        {
            // Returns the snapshot's own sorted array rather than a copy.
            return records;
        }
    }
}
