namespace ZenreVex.DataView
{
  /// <summary>
  /// Fans one PSD change out into one data-changed notification per filter ID. Each notification
  /// carries the same player and game type.
  /// </summary>
  public class FiltersDataChangedEventAggregator : PlayerDataEventAggregator<PsdChangedEventArgs>
  {
    /// <summary>Hears every PSD change for as long as the aggregator lives (a weak subscription).</summary>
    public FiltersDataChangedEventAggregator()
    {
      global::Common.Workflow.EventAggregator.GetEvent<PsdChanged>().Subscribe(OnPsdChanged);
    }

    private void OnPsdChanged(PsdChangedEventArgs e)
    {
      // ForEach throws if ChangedFiltersIds is null. An empty list raises nothing.
      e.ChangedFiltersIds.ForEach(filterId => OnDataChanged(e.PlayerAliasKey, filterId, e.GameType, e));
    }
  }
}
