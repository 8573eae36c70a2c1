public class CoinLimit
{
    public long limitMin;
}
