// Stand-in for the studio's cross-promotion service (the global CrossPromotion class): a plain
// stand-in written for this project. There is no promotion data here: IsDataLoaded is false and
// ShowCrossPromotionalPanel shows nothing.
public class CrossPromotion
{
    static readonly CrossPromotion instance = new CrossPromotion();

    CrossPromotion()
    {
    }

    public static CrossPromotion Instance
    {
        get { return instance; }
    }

    /// <summary>False: no promotion data is ever loaded.</summary>
    public bool IsDataLoaded
    {
        get { return false; }
    }

    /// <summary>Shows nothing; counts the calls.</summary>
    public void ShowCrossPromotionalPanel(int panelIndex)
    {
        PanelRequests++;
    }

    /// <summary>How many times ShowCrossPromotionalPanel was called.</summary>
    public int PanelRequests { get; private set; }
}
