namespace IFCoutCommon
{
    public class EntryPoint { }
}
