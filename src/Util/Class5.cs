namespace KTVConsole2.Util
{
}
