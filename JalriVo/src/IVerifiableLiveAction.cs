namespace JalriVo
{
    /// <summary>
    /// A live event that can check its own data; Verify throws on the first rule broken.
    /// </summary>
    public interface IVerifiableLiveAction : ILiveAction
    {
        void Verify();
    }
}
