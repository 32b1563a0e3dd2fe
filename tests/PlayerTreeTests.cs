using ClientInterface;
using Xunit;

public class PlayerTreeTests
{
    [Fact]
    public void DeletedPlayersLeaveTheTree()
    {
        // a, then m right of a with d and t under it, b left of d, p left of t and q right of p.
        PlayerTree Tree = new PlayerTree();
        foreach (string Name in new[] { "a", "m", "d", "t", "p", "b", "q" })
            Tree.AddClient(new Player(Name));

        Tree.DeleteClient("m");     // two children: t takes its place, d goes under p
        Tree.DeleteClient("d");     // only a left child, b
        Tree.DeleteClient("b");
        Tree.DeleteClient("p");     // only a right child, q
        Tree.DeleteClient("q");
        Tree.DeleteClient("t");     // the former right child of m
        foreach (string Name in new[] { "m", "d", "b", "p", "q", "t" })
            Assert.Null(Tree.FindClient(Name));
        Assert.NotNull(Tree.FindClient("a"));
    }
}
