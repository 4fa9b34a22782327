/// <summary>
/// What the scenes share: the stage being played.
/// </summary>
public class CommonManager
{
    private static CommonManager _commonManager = new CommonManager();

    private int _stageNo;

    public static CommonManager GetInstance()
    {
        return _commonManager;
    }

    public void SetStageNo(int no)
    {
        _stageNo = no;
    }
}
