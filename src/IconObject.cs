/// <summary>
/// One app shown on the title screen. A list line split at spaces gives: 0 app id, 1 name,
/// 2 image URL, 3 store URL, 4 not read, 5 weight. A built-in icon has its store URL alone.
/// </summary>
public class IconObject
{
    private string _appId;
    private string _name;
    private string _imgUrl;
    private string _storeUrl;

    public IconObject(string[] val)
    {
        _appId = val[0];
        _name = val[1];
        _imgUrl = val[2];
        _storeUrl = val[3];
    }

    public IconObject(string storeUrl)
    {
        _storeUrl = storeUrl;
    }

    public string GetAppId()
    {
        return _appId;
    }

    public string GetName()
    {
        return _name;
    }

    public string GetImgUrl()
    {
        return _imgUrl;
    }

    public string GetStoreUrl()
    {
        return _storeUrl;
    }
}
