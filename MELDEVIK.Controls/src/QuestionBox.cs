/*
 * Modal dialog that asks one question and returns the text typed in answer. The static Show
 * overloads build the form with a title, a question and a starting answer, show it modally, and
 * read the text box before disposing it. Both constructors are private, so Show is the only way to
 * use it. Answer and Question read and write the text box and label directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace MELDEVIK.Controls
{
    /// <summary>
    /// Creates a simple 'QuestionBox'.
    /// </summary>
    public class QuestionBox : System.Windows.Forms.Form
    {
        private Label _questionLabel;
        private TextBox _answerBox;
        private Button _okButton;

        #region Properties
        [Category("QuestionBox"),
        Description("The text entered in the TextBox"),
        DefaultValue("")]
        public string Answer
        {
            // Backed by the text box, so the value is whatever text the user left in it.
            get { return _answerBox.Text; }
            set
            {
                _answerBox.Text = value;
            }
        }

        [Category("QuestionBox"),
        Description("The question to ask the user."),
        DefaultValue("Question")]
        public string Question
        {
            get { return _questionLabel.Text; }
            set { _questionLabel.Text = value; }
        }
        #endregion

        #region Constructor
        private QuestionBox()
        {
            InitializeComponent();
            _answerBox.Focus();
        }

        private QuestionBox(string title, string question, string answer)
            : this()
        {
            Question = question;
            Text = title;
            Answer = answer;
        }
        #endregion

        #region Static accessor
        /// <summary>
        /// The shorter overloads pass empty strings for the title and the starting answer.
        /// </summary>
        public static string Show(string question)
        {
            return Show("", question, "");
        }

        public static string Show(string title, string question)
        {
            return Show(title, question, "");
        }

        public static string Show(string title, string question, string answer)
        {
            // The text box contents are returned however the dialog was closed, including the
            // close box, so there is no separate cancel result. ShowDialog hides the form rather
            // than disposing it, so Answer is read before the form is disposed.
            using (QuestionBox qb = new QuestionBox(title, question, answer))
            {
                qb.ShowDialog();
                return qb.Answer;
            }
        }
        #endregion

        #region WinForms Designer Code
        private void InitializeComponent()
        {
            this._questionLabel = new System.Windows.Forms.Label();
            this._answerBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _questionLabel
            // 
            this._questionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._questionLabel.Location = new System.Drawing.Point(13, 13);
            this._questionLabel.Name = "_questionLabel";
            this._questionLabel.Size = new System.Drawing.Size(332, 43);
            this._questionLabel.TabIndex = 0;
            this._questionLabel.Text = "Question";
            // 
            // _answerBox
            // 
            this._answerBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._answerBox.Location = new System.Drawing.Point(13, 59);
            this._answerBox.Name = "_answerBox";
            this._answerBox.Size = new System.Drawing.Size(332, 20);
            this._answerBox.TabIndex = 1;
            // 
            // _okButton
            // 
            this._okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._okButton.Location = new System.Drawing.Point(143, 85);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Text = "Ok";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // QuestionBox
            // 
            this.AcceptButton = this._okButton;
            this.ClientSize = new System.Drawing.Size(357, 113);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._answerBox);
            this.Controls.Add(this._questionLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuestionBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Closing is all the button does. AcceptButton makes Enter click it, and Show reads the
        /// answer after the dialog returns.
        /// </summary>
        private void _okButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
