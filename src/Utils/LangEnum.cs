/// <summary>
/// Two identical language enums, en and ru, one global and one in Utils.
/// </summary>
public enum LangType
{
    en,
    ru
}

namespace Utils
{
    public enum LangType
    {
        en,
        ru
    }
}
