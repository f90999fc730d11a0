/*
 * Localized notification text keyed by notification type and an end diner level, both indexed,
 * with one string column per language from English through Russian.
 */
using Melsatra.Data;
using SQLite4Unity3d;

namespace QUARENEX.Models.DB
{
    [Table("schedule_notification_text")]
    public class ScheduleNotificationText : IDataAccessObject
    {
        [PrimaryKey, AutoIncrement, Column("schedule_notification_text_id")]
        public int ScheduleNotificationTextId { get; set; }

        [Indexed, Column("schedule_notification_type")]
        public string ScheduleNotificationType { get; set; }

        /// <summary>
        /// The pair of type and end level is not declared unique, so several texts may share it,
        /// and choosing among them is left to the code that reads them.
        /// </summary>
        [Indexed, Column("end_diner_level")]
        public int EndDinerLevel { get; set; }

        [Column("text_en")]
        public string TextEN { get; set; }

        [Column("text_zhtw")]
        public string TextZHTW { get; set; }

        [Column("text_zhcn")]
        public string TextZHCN { get; set; }

        [Column("text_jp")]
        public string TextJP { get; set; }

        [Column("text_kr")]
        public string TextKR { get; set; }

        [Column("text_fr")]
        public string TextFR { get; set; }

        [Column("text_ru")]
        public string TextRU { get; set; }
    }
}
