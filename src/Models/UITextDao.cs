/*
 * Reads every DB.UIText row into a business UIText with all its language columns.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class UITextDao
    {
        private static UIText Map(DB.UIText record)
        {
            return new UIText()
            {
                UITextId = record.UITextId,
                UITextName = record.UITextName,
                TextEN = record.TextEN,
                TextZHTW = record.TextZHTW,
                TextZHCN = record.TextZHCN,
                TextJP = record.TextJP,
                TextKR = record.TextKR,
                TextFR = record.TextFR,
                TextRU = record.TextRU
            };
        }

        public static IEnumerable<UIText> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.UIText>().ToList().Select(Map).ToList();
        }
    }
}
