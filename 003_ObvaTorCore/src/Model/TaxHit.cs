namespace ObvaTor.Core.Model
{
    /// <summary>
    /// One document found in the index.
    /// </summary>
    public class TaxHit
    {
        public string DocId { get; set; }

        public string Url { get; set; }

        public string Title { get; set; }

        public int Rank { get; set; }
    }
}
