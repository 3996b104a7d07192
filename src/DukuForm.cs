/*
 * Windows Forms front end for a square number-placement puzzle solver. Generating a board reads a
 * side length from textBox1, builds that many rows and columns of input boxes inside panelBoard,
 * and adds black separator lines when the side length is a perfect square. Each box may be left
 * empty or must hold an integer from 1 to the side length. Calculate copies the boxes into an
 * integer grid, runs DukuGrid.Compute on it and writes the grid back into the boxes. arrBoxes and
 * arrLines hold the current board between these steps, and the Load event builds the first board
 * from the default text "9".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Duku
{
    public class DukuForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Scrolling, anchored host for the generated cells and separator lines, so large boards
        /// stay reachable.
        /// </summary>
        private System.Windows.Forms.Panel panelBoard;
        private TabControl tabControl1;
        private TabPage tabCreateBoard;
        private Label label1;
        private Button buttonGenerate;
        private TextBox textBox1;
        private TabPage tabPopulateBoard;
        private TabPage tabSolution;
        private Button buttonCalculate;
        private Label label2;
        private Label label3;
        private Label labelMessage;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Side length of the current board; it is set only after the entered size parses and is at
        /// least 1.
        /// </summary>
        private int nSize;
        /// <summary>
        /// Input cells indexed [row][col]; null until the first board is built, and its Length
        /// serves as the board size for calculation and validation.
        /// </summary>
        private TextBox[][] arrBoxes = null;
        /// <summary>
        /// Separator lines: horizontal ones first, then vertical ones; null when the side length is
        /// not a perfect square.
        /// </summary>
        private PictureBox[] arrLines = null;

        public  DukuForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DukuForm));
            this.panelBoard = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabCreateBoard = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonGenerate = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tabPopulateBoard = new System.Windows.Forms.TabPage();
            this.labelMessage = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonCalculate = new System.Windows.Forms.Button();
            this.tabSolution = new System.Windows.Forms.TabPage();
            this.label3 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabCreateBoard.SuspendLayout();
            this.tabPopulateBoard.SuspendLayout();
            this.tabSolution.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBoard
            // 
            this.panelBoard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBoard.AutoScroll = true;
            this.panelBoard.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelBoard.Location = new System.Drawing.Point(12, 106);
            this.panelBoard.Name = "panelBoard";
            this.panelBoard.Size = new System.Drawing.Size(405, 343);
            this.panelBoard.TabIndex = 3;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabCreateBoard);
            this.tabControl1.Controls.Add(this.tabPopulateBoard);
            this.tabControl1.Controls.Add(this.tabSolution);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(408, 88);
            this.tabControl1.TabIndex = 5;
            // 
            // tabCreateBoard
            // 
            this.tabCreateBoard.Controls.Add(this.label1);
            this.tabCreateBoard.Controls.Add(this.buttonGenerate);
            this.tabCreateBoard.Controls.Add(this.textBox1);
            this.tabCreateBoard.Location = new System.Drawing.Point(4, 22);
            this.tabCreateBoard.Name = "tabCreateBoard";
            this.tabCreateBoard.Padding = new System.Windows.Forms.Padding(3);
            this.tabCreateBoard.Size = new System.Drawing.Size(400, 62);
            this.tabCreateBoard.TabIndex = 0;
            this.tabCreateBoard.Text = "Create Board";
            this.tabCreateBoard.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(21, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(264, 16);
            this.label1.TabIndex = 5;
            this.label1.Text = "Enter the size of the puzzle you would like to solve:";
            // 
            // buttonGenerate
            // 
            this.buttonGenerate.Location = new System.Drawing.Point(53, 28);
            this.buttonGenerate.Name = "buttonGenerate";
            this.buttonGenerate.Size = new System.Drawing.Size(75, 23);
            this.buttonGenerate.TabIndex = 4;
            this.buttonGenerate.Text = "Generate";
            this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(21, 28);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(24, 20);
            this.textBox1.TabIndex = 3;
            this.textBox1.Text = "9";
            // 
            // tabPopulateBoard
            // 
            this.tabPopulateBoard.Controls.Add(this.labelMessage);
            this.tabPopulateBoard.Controls.Add(this.label2);
            this.tabPopulateBoard.Controls.Add(this.buttonCalculate);
            this.tabPopulateBoard.Location = new System.Drawing.Point(4, 22);
            this.tabPopulateBoard.Name = "tabPopulateBoard";
            this.tabPopulateBoard.Padding = new System.Windows.Forms.Padding(3);
            this.tabPopulateBoard.Size = new System.Drawing.Size(400, 62);
            this.tabPopulateBoard.TabIndex = 1;
            this.tabPopulateBoard.Text = "Populate Board";
            this.tabPopulateBoard.UseVisualStyleBackColor = true;
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMessage.ForeColor = System.Drawing.Color.Red;
            this.labelMessage.Location = new System.Drawing.Point(90, 30);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(25, 20);
            this.labelMessage.TabIndex = 7;
            this.labelMessage.Text = "    ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(315, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Fill in the grid below and click \"Calculate\" to determine an answer";
            // 
            // buttonCalculate
            // 
            this.buttonCalculate.Location = new System.Drawing.Point(9, 32);
            this.buttonCalculate.Name = "buttonCalculate";
            this.buttonCalculate.Size = new System.Drawing.Size(75, 24);
            this.buttonCalculate.TabIndex = 5;
            this.buttonCalculate.Text = "Calculate";
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
            // 
            // tabSolution
            // 
            this.tabSolution.Controls.Add(this.label3);
            this.tabSolution.Location = new System.Drawing.Point(4, 22);
            this.tabSolution.Name = "tabSolution";
            this.tabSolution.Size = new System.Drawing.Size(400, 62);
            this.tabSolution.TabIndex = 2;
            this.tabSolution.Text = "Solution";
            this.tabSolution.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(162, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "A solution to your puzzle is below";
            // 
            // DukuForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(431, 464);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panelBoard);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DukuForm";
            this.ShowIcon = false;
            this.Text = "Duku Solver";
            this.Load += new System.EventHandler(this.DukuForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabCreateBoard.ResumeLayout(false);
            this.tabCreateBoard.PerformLayout();
            this.tabPopulateBoard.ResumeLayout(false);
            this.tabPopulateBoard.PerformLayout();
            this.tabSolution.ResumeLayout(false);
            this.tabSolution.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion


        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
		static void Main() 
		{
			Application.Run(new DukuForm());
		}

        // Calculates a solution to the grid
        private void buttonCalculate_Click(object sender, System.EventArgs e)
        {
            if (null == arrBoxes)
                return;

            // Sub-grid uniqueness is enforced only for perfect-square sizes: a 9 board uses 3x3
            // blocks, while a 6 board checks only rows and columns.
            bool bApplyPerfectSquares = DukuUtil.PerfectSquare(arrBoxes.Length);

            int[][] nVals = new int[arrBoxes.Length][];

            // Seed the array of integers
            for (int nRow = 0; nRow < nVals.Length; nRow++)
            {
                nVals[nRow] = new int[arrBoxes[nRow].Length];
                for (int nCol = 0; nCol < nVals[nRow].Length; nCol++)
                {
                    // Blank boxes become DukuValues.EMPTY (-1), which DukuGrid treats as unlocked
                    // cells to fill; filled boxes become locked givens.
                    if (arrBoxes[nRow][nCol].Text.Length > 0)
                        nVals[nRow][nCol] = Convert.ToInt32(arrBoxes[nRow][nCol].Text);
                    else
                        nVals[nRow][nCol] = (int)DukuValues.EMPTY;
                }
            }

            // Calculate solution
            DukuGrid dukuGrid = new DukuGrid(ref nVals);
            // DukuGrid keeps and fills this same array in place, and cells it cannot fill are
            // reset to EMPTY while it backtracks.
            if (dukuGrid.Compute(bApplyPerfectSquares))
            {
                nVals = dukuGrid.NumericGrid;
                tabControl1.SelectTab(tabSolution);
            }
            else
            {
                // On failure the loop below still rewrites the boxes from nVals as it stands after
                // the search.
                MessageBox.Show("There was no solution for this Duku");
            }

            // Set the UI
            for (int nRow = 0; nRow < nVals.Length; nRow++)
            {
                for (int nCol = 0; nCol < nVals[nRow].Length; nCol++)
                {
                    if (nVals[nRow][nCol] == (int)DukuValues.EMPTY)
                    {
                        arrBoxes[nRow][nCol].Text = "";
                    }
                    else
                    {
                        arrBoxes[nRow][nCol].Text = nVals[nRow][nCol].ToString();
                    }
                }
            }


        }

        private void buttonGenerate_Click(object sender, System.EventArgs e)
        {
            GenerateBoard();
        }

        private void GenerateBoard()
        {
            int nNewSize;
            // A non-numeric size, or one below 1, leaves the current board untouched.
            if (!int.TryParse(textBox1.Text, out nNewSize) || nNewSize < 1)
                return;
            nSize = nNewSize;
            // Every cell copies the size of the size-entry box, so cell dimensions follow that
            // designer setting.
            Size size = textBox1.Size;

            // Old cells are removed from the panel and disposed before new ones are created, so
            // repeated generation does not pile up controls.
            if (null != arrBoxes)
            {
                for (int i = 0; i < arrBoxes.Length; i++)
                {
                    for (int j = 0; j < arrBoxes[i].Length; j++)
                    {
                        panelBoard.Controls.Remove(arrBoxes[i][j]);
                        arrBoxes[i][j].Dispose();
                        arrBoxes[i][j] = null;
                    }
                    arrBoxes[i] = null;
                }

                arrBoxes = null;
            }

            if (null != arrLines)
            {
                for (int i = 0; i < arrLines.Length; i++)
                {
                    panelBoard.Controls.Remove(arrLines[i]);
                    arrLines[i].Dispose();
                    arrLines[i] = null;
                }
                arrLines = null;
            }

            // Cells start at (1,1) and step by width+1 and height+1, leaving one-pixel gaps; with
            // 24-pixel-wide boxes the column X positions are 1, 26, 51 and so on.
            Point ptTL = new Point(1, 1);
            arrBoxes = new TextBox[nSize][];
            for (int i = 0; i < nSize; i++)
            {
                ptTL.X = 1;
                arrBoxes[i] = new TextBox[nSize];

                for (int j = 0; j < nSize; j++)
                {
                    arrBoxes[i][j] = new TextBox();
                    arrBoxes[i][j].Text = "";
                    arrBoxes[i][j].Size = size;
                    arrBoxes[i][j].Location = ptTL;
                    arrBoxes[i][j].Tag = new int[] { i, j };

                    // Validation runs when focus leaves a box; TextChanged and Validated both
                    // clear the error label.
                    arrBoxes[i][j].Validating += new System.ComponentModel.CancelEventHandler(this.DukuForm_Validating);
                    arrBoxes[i][j].Validated += new EventHandler(DukuForm_Validated);
                    arrBoxes[i][j].TextChanged += new EventHandler(DukuForm_TextChanged);
                    
                    panelBoard.Controls.Add(arrBoxes[i][j]);
                    ptTL.X += size.Width + 1;
                }
                ptTL.Y += size.Height + 1;
            }
            if (DukuUtil.PerfectSquare(nSize))
            {
                int nSubGridSize = (int)Math.Sqrt(nSize);
                // Each direction needs nSize/nSubGridSize+1 lines, counting both outer edges; for
                // 9 that is 4 horizontal plus 4 vertical, 8 in all.
                int nNumLineSections = (nSize / nSubGridSize + 1) * 2;
                arrLines = new PictureBox[nNumLineSections];

                ptTL = new Point(0, 0);

                int i = 0;
                for (i = 0; i < nSize / nSubGridSize + 1; i++)
                {
                    PictureBox newLine = new PictureBox();
                    newLine.Height = 1;
                    // Spans from the panel's left edge to the right edge of the last cell in the
                    // first row.
                    newLine.Width = arrBoxes[0][nSize - 1].Location.X + size.Width;
                    newLine.Location = ptTL;
                    newLine.BackColor = System.Drawing.Color.Black;
                    arrLines[i] = newLine;

                    panelBoard.Controls.Add(arrLines[i]);
                    // Steps one block of cells plus their gaps; with 20-pixel-high boxes and
                    // blocks of 3, lines fall at Y=0, 63, 126 and 189, inside the gaps between
                    // cell rows.
                    ptTL.Y += (size.Height + 1) * nSubGridSize;
                }

                ptTL = new Point(0, 0);

                for (int j = 0; j < nSize / nSubGridSize + 1; j++)
                {
                    PictureBox newLine = new PictureBox();
                    newLine.Height = arrBoxes[nSize - 1][0].Location.Y + size.Height;
                    newLine.Width = 1;
                    newLine.Location = ptTL;
                    newLine.BackColor = System.Drawing.Color.Black;
                    // After the first loop i equals the number of horizontal lines, so vertical
                    // lines fill the second half of the array.
                    arrLines[i + j] = newLine;

                    panelBoard.Controls.Add(arrLines[i + j]);
                    ptTL.X += (size.Width + 1) * nSubGridSize;
                }
            }
            tabControl1.SelectTab(tabPopulateBoard);
        }

        private void DukuForm_TextChanged(object sender, EventArgs e)
        {
            ClearMessage();
        }

        private void DukuForm_Validated(object sender, System.EventArgs e)
        {
            ClearMessage();
        }

        private void ClearMessage()
        {
            labelMessage.Text = "   ";
        }

        /// <summary>
        /// Rejects non-numeric text and values outside 1 to the board size. Setting e.Cancel keeps
        /// focus in the box until it is corrected; for example, "10" on a 9 board shows the too-big
        /// message.
        /// </summary>
        private void DukuForm_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TextBox src = sender as TextBox;
            string text = src.Text;

            int nVal = 0;
            if (text.Length == 0)
                return;

            try
            {
                // Convert.ToInt32 throws for non-numeric text and for values beyond the int range,
                // and the catch handles both the same way.
                nVal = Convert.ToInt32(text);
            }
            catch
            {
                labelMessage.Text = "Please enter a number or clear the box";
                e.Cancel = true;
                return;
            }

            if (nVal > arrBoxes.Length)
            {
                labelMessage.Text = "The number you entered is too big";
                e.Cancel = true;
            }
            else if (nVal < 1)
            {
                labelMessage.Text = "The number you entered is too small";
                e.Cancel = true;
            }


        }

        /// <summary>
        /// Builds the starting board from textBox1's designer default of "9".
        /// </summary>
        private void DukuForm_Load(object sender, System.EventArgs e)
        {
            GenerateBoard();
        }
    }
}
