/// <summary>
/// The end of a story or survival match: shown like an online one.
/// </summary>
public class EndOfMatchOffline : EndOfMatch {
}
