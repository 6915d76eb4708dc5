namespace ZenreVex
{
    public interface IPairEvaluate
    {
        /// <summary>
        /// Returns the pair evaluation result of the implementing object.
        /// </summary>
        PairEvalRes GetPairType();
    }
}
