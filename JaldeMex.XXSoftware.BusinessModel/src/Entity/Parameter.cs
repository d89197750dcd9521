using System;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represents sensor parameter
    /// </summary>
    public class Parameter : ICloneable
    {
        /// <summary>
        /// Parameter name
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Parameter address
        /// </summary>
        public virtual int Address { get; set; }

        /// <summary>
        /// Parameter unique ID
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// Parameter Size
        /// </summary>
        public virtual int Size { get; set; }

        /// <summary>
        /// Parameter unit
        /// </summary>
        public virtual ParameterUnit Unit { get; set; }

        /// <summary>
        /// Parameter default value
        /// </summary>
        public virtual int? DefaultValue { get; set; }

        /// <summary>
        /// Parameter minimum value
        /// </summary>
        public virtual int? MinValue { get; set; }

        /// <summary>
        /// Parameter maximum value
        /// </summary>
        public virtual int? MaxValue { get; set; }

        /// <summary>
        /// Parameter list of available values
        /// </summary>
        public virtual string DbValueList { get; set; }

        /// <summary>
        /// Parameter value
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Parameter addresses
        /// One parameter may correspond to more than one hardware address
        /// </summary>
        public virtual string DbHardwareAddress { get; set; }

        /// <summary>
        /// Label en
        /// </summary>
        public virtual string LabelEn { get; set; }

        /// <summary>
        /// Label fr
        /// </summary>
        public virtual string LabelFr { get; set; }

        /// <summary>
        /// Label it
        /// </summary>
        public virtual string LabelIt { get; set; }

        /// <summary>
        /// Label de
        /// </summary>
        public virtual string LabelDe { get; set; }

        /// <summary>
        /// Label es
        /// </summary>
        public virtual string LabelEs { get; set; }

        /// <summary>
        /// Label zh
        /// </summary>
        public virtual string LabelZh { get; set; }

        /// <summary>
        /// Indicates if this kind of parameter is stored in internal memory or not
        /// </summary>
        public virtual bool InMemory { get; set; }

        /// <summary>
        /// Indicates if the current parameter is read only
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets scope
        /// </summary>
        public ParameterScope Scope { get; set; }

        /// <summary>
        /// Gets or sets a flag to define if the parameter is printable or not
        /// </summary>
        public bool IsPrintable { get; set; }

        /// <summary>
        /// Gets or sets the priority in which this parameter must be printed
        /// 0 -> first position
        /// 999 -> last postiton
        /// </summary>
        public int PrintPriority { get; set; }


        /// <summary>
        /// All hardware adresses corresponding to current parameter
        /// </summary>
        public virtual IEnumerable<int> HardwareAddress
        {
            get
            {
                // A fresh list is built on each read, so changes to it never reach
                // DbHardwareAddress.
                var result = new List<int>();

                // Pipe-separated; null or empty yields an empty sequence.
                if (!string.IsNullOrEmpty(DbHardwareAddress))
                {
                    foreach (var address in DbHardwareAddress.Split('|'))
                    {
                        int value;
                        // Parts that do not parse as integers are skipped silently, so "10|x|12"
                        // yields 10 and 12.
                        if (int.TryParse(address, out value))
                            result.Add(value);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Available list of parameter values
        /// </summary>
        public virtual IEnumerable<string> ValueList
        {
            get
            {
                // A fresh list is built on each read; edits to it do not persist.
                var result = new List<string>();

                if (!String.IsNullOrEmpty(DbValueList))
                {
                    // Splits on '|' keeping empty entries, so "a||b" yields three items including
                    // an empty string.
                    result.AddRange(DbValueList.Split('|'));
                }

                return result;
            }
        }

        /// <summary>
        /// Sensors related to current parameter
        /// </summary>
        public virtual List<Sensor> Sensors { get; set; }

        /// <summary>
        /// Sensors is not copied, so the clone has a null Sensors list; Unit is shared rather than
        /// duplicated.
        /// </summary>
        public object Clone()
        {
            return new Parameter()
            {
                Id = this.Id,
                Name = this.Name,
                Address = this.Address,
                Size = this.Size,
                Unit = this.Unit,
                DefaultValue = this.DefaultValue,
                MinValue = this.MinValue,
                MaxValue = this.MaxValue,
                DbValueList = this.DbValueList,
                DbHardwareAddress = this.DbHardwareAddress,
                Value = this.Value,
                LabelEn = this.LabelEn,
                LabelFr = this.LabelFr,
                LabelIt = this.LabelIt,
                LabelEs = this.LabelEs,
                LabelDe = this.LabelDe,
                LabelZh = this.LabelZh,
                InMemory = this.InMemory,
                ReadOnly = this.ReadOnly,
                Scope = this.Scope,
                IsPrintable = this.IsPrintable,
                PrintPriority = this.PrintPriority
            };
        }

        public override string ToString()
        {
            return string.Format("Address : {0} - Name : {1} - Value {2}", this.Address, this.Name, this.Value);
        }
    }
}
