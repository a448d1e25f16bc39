namespace ATV32Protection
{
    /// <summary>
    /// The drive's transfer rights: ULR is the upload right (0 lets an upload unlock with the KEY).
    /// </summary>
    public class TransferRights
    {
        public ushort ULR { get; set; }
    }
}
