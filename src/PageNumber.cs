/// <summary>
/// The game's pages. P001..P012 are the twelve games and are numbered 1..12, as their icons and
/// phone scenes are; the pages' range tests rely on the order below.
/// </summary>
public enum PageNumber
{
    None = 0,
    P001 = 1,
    P002,
    P003,
    P004,
    P005,
    P006,
    P007,
    P008,
    P009,
    P010,
    P011,
    P012,
    P013,
    P014,
    P015,
    P021,
    P031,
    P101,
    P102,
    P201,
    P202,
    P002_1,
    P011_1
}
