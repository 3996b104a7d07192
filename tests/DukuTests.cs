/*
 * Drives the Duku form through its controls, looked up by name, and checks a DukuGrid directly.
 * xUnit builds a new DukuFormTests instance for each test, so every test gets a fresh form that is
 * shown first and disposed afterwards. The helpers read the board back as a grid, count its
 * divider images and rebuild the board at a chosen size from the create tab.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Duku.Tests
{
    public class DukuFormTests : IDisposable
    {
        private readonly DukuForm form = new DukuForm();

        public DukuFormTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too, and Single throws unless exactly one control has that
            // name.
            return (T)form.Controls.Find(name, true).Single();
        }

        // The board's boxes by the {row, column} in their Tag.
        private TextBox[][] Boxes()
        {
            // The boxes must form an n by n board, so 81 boxes give n = 9, and the assertion fails
            // if the count is not a perfect square.
            TextBox[] boxes = Find<Panel>("panelBoard").Controls.OfType<TextBox>().ToArray();
            int n = (int)Math.Sqrt(boxes.Length);
            Assert.Equal(n * n, boxes.Length);
            TextBox[][] grid = Enumerable.Range(0, n).Select(i => new TextBox[n]).ToArray();
            foreach (TextBox box in boxes)
            {
                // The Tag holds the box's row and column as an int array.
                int[] cell = (int[])box.Tag;
                grid[cell[0]][cell[1]] = box;
            }
            return grid;
        }

        private int Lines()
        {
            // Each PictureBox on the board counts as one drawn block line.
            return Find<Panel>("panelBoard").Controls.OfType<PictureBox>().Count();
        }

        private void Generate(string size)
        {
            Find<TabControl>("tabControl1").SelectTab("tabCreateBoard");
            Find<TextBox>("textBox1").Text = size;
            Find<Button>("buttonGenerate").PerformClick();
        }

        [Fact]
        public void StartBuildsTheDefaultBoard()
        {
            Assert.Equal(9, Boxes().Length);
            Assert.Equal(8, Lines());
            Assert.Equal("tabPopulateBoard", Find<TabControl>("tabControl1").SelectedTab.Name);
        }

        [Fact]
        public void GenerateRebuildsTheBoardAndDrawsBlocksOnlyForPerfectSquares()
        {
            // These line counts are the values this test expects the form to draw for each board
            // size.
            Generate("4");
            Assert.Equal(4, Boxes().Length);
            Assert.Equal(6, Lines());

            Generate("5");
            Assert.Equal(5, Boxes().Length);
            // 5 is not a perfect square, so the board has no blocks and no lines.
            Assert.Equal(0, Lines());

            foreach (string bad in new[] { "x", "0", "-3" })
            {
                Generate(bad);
                // Each invalid size leaves the previous 5 by 5 board in place.
                Assert.Equal(5, Boxes().Length);
            }
        }

        [Theory]
        [InlineData("a", "Please enter a number or clear the box")]
        [InlineData("10", "The number you entered is too big")]
        [InlineData("0", "The number you entered is too small")]
        [InlineData("", null)]
        [InlineData("9", null)]
        public void EntriesAreValidated(string text, string message)
        {
            Label label = Find<Label>("labelMessage");
            TextBox box = Boxes()[2][3];
            box.Text = text;
            // ValidateChildren succeeds only when the entry is accepted: an empty box or a number
            // from 1 to 9 on the default board.
            Assert.Equal(message == null, form.ValidateChildren());
            if (message != null)
            {
                Assert.Equal(message, label.Text);
                // Entering a valid value clears the message, which may be left as whitespace.
                box.Text = "1";
                Assert.Equal("", label.Text.Trim());
            }
        }

        [Theory]
        [InlineData("53..7.... 6..195... .98....6. 8...6...3 4..8.3..1 7...2...6 .6....28. ...419..5 ....8..79")]
        [InlineData("12345 ..... ..... ..... .....")]
        public void CalculateSolvesTheGivensInPlace(string rows)
        {
            // Each space-separated word is one row and '.' marks an empty box, so five words build
            // a 5 by 5 board with no blocks.
            string[] givens = rows.Split(' ');
            int n = givens.Length;
            Generate(n.ToString());
            TextBox[][] boxes = Boxes();
            for (int r = 0; r < n; r++)
                for (int c = 0; c < n; c++)
                    boxes[r][c].Text = givens[r][c] == '.' ? "" : givens[r][c].ToString();

            Find<Button>("buttonCalculate").PerformClick();

            // int.Parse throws on an empty box, so the solve must fill every box.
            int[][] vals = boxes.Select(row => row.Select(box => int.Parse(box.Text)).ToArray()).ToArray();
            for (int r = 0; r < n; r++)
                for (int c = 0; c < n; c++)
                    if (givens[r][c] != '.')
                        Assert.Equal(givens[r][c] - '0', vals[r][c]);
            int b = (int)Math.Sqrt(n);
            for (int i = 0; i < n; i++)
            {
                Assert.Equal(n, vals[i].Distinct().Count());
                Assert.Equal(n, vals.Select(row => row[i]).Distinct().Count());
                // Blocks are checked only when n is a perfect square. For n = 9 and i = 4, k = 5
                // gives row 4/3*3+5/3 = 4 and column 4%3*3+5%3 = 5, inside the centre block.
                if (b * b == n)
                    Assert.Equal(n, Enumerable.Range(0, n)
                        .Select(k => vals[i / b * b + k / b][i % b * b + k % b]).Distinct().Count());
            }
            Assert.True(vals.All(row => row.All(v => v >= 1 && v <= n)));
            Assert.Equal("tabSolution", Find<TabControl>("tabControl1").SelectedTab.Name);
        }
    }

    public class DukuGridTests
    {
        [Fact]
        public void AnUnsolvableGridFailsAndKeepsOnlyItsGivens()
        {
            // -1 marks an empty cell. The top-right cell would have to be 2 to differ from the 1
            // in its row, but its column already holds 2, so no solution exists.
            int[][] vals = { new[] { 1, -1 }, new[] { -1, 2 } };
            Assert.False(new DukuGrid(ref vals).Compute(false));
            // The grid is passed by ref, and after the failed solve it holds only its givens
            // again.
            Assert.Equal(new[] { new[] { 1, -1 }, new[] { -1, 2 } }, vals);
        }
    }
}
