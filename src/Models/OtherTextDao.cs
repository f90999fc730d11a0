/*
 * Reads every DB.OtherText row and copies its type, reference id and seven per-language text
 * columns into a business-layer OtherText. Empty or null texts are not filled from another
 * language.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class OtherTextDao
    {
        private static OtherText Map(DB.OtherText record)
        {
            return new OtherText()
            {
                OtherTextId = record.OtherTextId,
                OtherTextType = record.OtherTextType,
                ReferenceId = record.ReferenceId,
                TextEN = record.TextEN,
                TextZHTW = record.TextZHTW,
                TextZHCN = record.TextZHCN,
                TextJP = record.TextJP,
                TextKR = record.TextKR,
                TextFR = record.TextFR,
                TextRU = record.TextRU
            };
        }

        public static IEnumerable<OtherText> GetAll()
        {
            // Each call reloads the whole table. The result is mapped lazily, once per
            // enumeration.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.OtherText>().ToList().Select(Map);
        }
    }
}
