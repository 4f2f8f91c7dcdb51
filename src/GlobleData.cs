namespace Com.ZalnoVel.Common
{
    public static class GlobleData
    {
        public static bool isNetworkOK;
    }
}
