/*
 * Holds one contract record as plain settable properties with no validation, so each field stays
 * null, zero or DateTime.MinValue until assigned.
 */
using System;

namespace MelraTec
{
    public class DigitalContract
    {
        public String Clientcode { get; set; }
        public String Exchange { get; set; }
        public String BookType { get; set; }
        public int Settle { get; set; }
        public Double Contract { get; set; }
        public DateTime ContDate { get; set; }
        public int Product { get; set; }
        public String ProdDescription { get; set; }
        public String TermCode { get; set; }
    }
}
