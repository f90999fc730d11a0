/*
 * Reads every DB.TutorialText row into a business TutorialText with all its language columns.
 */
using Melsatra.Data;
using QUARENEX.Business;
using System.Collections.Generic;
using SQLite4Unity3d;
using System.Linq;

namespace QUARENEX.Models
{
    public static class TutorialTextDao
    {
        private static TutorialText Map(DB.TutorialText record)
        {
            return new TutorialText()
            {
                TutorialTextId = record.TutorialTextId,
                TutorialName = record.TutorialName,
                NpcId = record.NpcId,
                TextEN = record.TextEN,
                TextZHTW = record.TextZHTW,
                TextZHCN = record.TextZHCN,
                TextJP = record.TextJP,
                TextKR = record.TextKR,
                TextFR = record.TextFR,
                TextRU = record.TextRU
            };
        }

        public static IEnumerable<TutorialText> GetAll()
        {
            // Mapped once, so every enumeration yields the same objects.
            return IDataAccessObjectExtensionMethods.Connection.Table<DB.TutorialText>().ToList().Select(Map).ToList();
        }
    }
}
