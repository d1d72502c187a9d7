// Stand-in for the Android Native plugin's turn-based match: GP_TBM_MatchReceivedResult only carries it.
public class GP_TBM_Match
{
}
