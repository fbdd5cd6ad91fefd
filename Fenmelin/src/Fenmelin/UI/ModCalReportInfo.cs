/*
 * Builds a modal form that gathers a module calibration report's details in eight text boxes: a
 * module serial number, four requestor fields, two preparer fields and a report number.
 * InitializeComponent lays the controls out and wires the DONE button to a handler that sets
 * DialogResult to OK. No input is checked, so any box may come back empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmelin.UI
   {
   /// <summary>
   /// Collects the details for a module calibration report. The text boxes are public so the owner
   /// can read the entries directly once the form is dismissed.
   /// </summary>
   public class ModCalReportInfo : Form
      {
      private IContainer components;
      public TextBox textBoxRequestorName;
      public TextBox textBoxRequestorCompany;
      public TextBox textBoxRequestorEmail;
      public TextBox textBoxRequestorPO;
      public TextBox textBoxPreparedByName;
      public TextBox textBoxPreparedByEmail;
      private Label labelRequestor;
      private Label labelCompany;
      private Label labelCustomerEmail;
      private Label labelPO;
      private Label labelPreparedName;
      private Label labelPreparersEmail;
      public TextBox textBoxModuleSN;
      private Label labelModuleSN;
      private Label labelCustomerName;
      private Label labelPreparedBy;
      private Button buttonDONE;
      public TextBox textBoxCalReportNumber;
      private Label labelCalReportNumber;

      public ModCalReportInfo()
         {
         // Creates every control, so the public text boxes are null until this call returns.
         InitializeComponent();
         }

      /// <summary>
      /// Ends the dialog without disposing it: a form shown with ShowDialog is only hidden when
      /// its DialogResult is set, so the instance and its typed text survive for the caller to
      /// read.
      /// </summary>
      private void buttonDONE_Click(object sender, EventArgs e)
         {
         this.DialogResult = DialogResult.OK;
         }

      protected override void Dispose( bool disposing )
         {
         if( disposing && ( components != null ) )
            {
            components.Dispose();
            }
         base.Dispose( disposing );
         }

      /// <summary>
      /// Tab order runs from the serial number (0) down the requestor column (1–4), then the
      /// preparer fields and report number (5–7), ending on DONE (8).
      /// </summary>
      private void InitializeComponent()
         {
         this.textBoxRequestorName = new TextBox();
         this.textBoxRequestorCompany = new TextBox();
         this.textBoxRequestorEmail = new TextBox();
         this.textBoxRequestorPO = new TextBox();
         this.textBoxPreparedByName = new TextBox();
         this.textBoxPreparedByEmail = new TextBox();
         this.labelRequestor = new Label();
         this.labelCompany = new Label();
         this.labelCustomerEmail = new Label();
         this.labelPO = new Label();
         this.labelPreparedName = new Label();
         this.labelPreparersEmail = new Label();
         this.textBoxModuleSN = new TextBox();
         this.labelModuleSN = new Label();
         this.labelCustomerName = new Label();
         this.labelPreparedBy = new Label();
         this.buttonDONE = new Button();
         this.textBoxCalReportNumber = new TextBox();
         this.labelCalReportNumber = new Label();
         this.SuspendLayout();
         // 
         // textBoxRequestorName
         // 
         this.textBoxRequestorName.Location = new Point( 12, 191 );
         this.textBoxRequestorName.Name = "textBoxRequestorName";
         this.textBoxRequestorName.Size = new Size( 124, 20 );
         this.textBoxRequestorName.TabIndex = 1;
         // 
         // textBoxRequestorCompany
         // 
         this.textBoxRequestorCompany.Location = new Point( 12, 256 );
         this.textBoxRequestorCompany.Name = "textBoxRequestorCompany";
         this.textBoxRequestorCompany.Size = new Size( 124, 20 );
         this.textBoxRequestorCompany.TabIndex = 2;
         // 
         // textBoxRequestorEmail
         // 
         this.textBoxRequestorEmail.Location = new Point( 12, 319 );
         this.textBoxRequestorEmail.Name = "textBoxRequestorEmail";
         this.textBoxRequestorEmail.Size = new Size( 124, 20 );
         this.textBoxRequestorEmail.TabIndex = 3;
         // 
         // textBoxRequestorPO
         // 
         this.textBoxRequestorPO.Location = new Point( 12, 379 );
         this.textBoxRequestorPO.Name = "textBoxRequestorPO";
         this.textBoxRequestorPO.Size = new Size( 124, 20 );
         this.textBoxRequestorPO.TabIndex = 4;
         // 
         // textBoxPreparedByName
         // 
         this.textBoxPreparedByName.Location = new Point( 203, 191 );
         this.textBoxPreparedByName.Name = "textBoxPreparedByName";
         this.textBoxPreparedByName.Size = new Size( 133, 20 );
         this.textBoxPreparedByName.TabIndex = 5;
         // 
         // textBoxPreparedByEmail
         // 
         this.textBoxPreparedByEmail.Location = new Point( 203, 319 );
         this.textBoxPreparedByEmail.Name = "textBoxPreparedByEmail";
         this.textBoxPreparedByEmail.Size = new Size( 133, 20 );
         this.textBoxPreparedByEmail.TabIndex = 6;
         // 
         // labelRequestor
         // 
         this.labelRequestor.AutoSize = true;
         this.labelRequestor.Font = new Font( "Microsoft Sans Serif", 12F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.labelRequestor.Location = new Point( 24, 127 );
         this.labelRequestor.Name = "labelRequestor";
         this.labelRequestor.Size = new Size( 93, 20 );
         this.labelRequestor.TabIndex = 6;
         this.labelRequestor.Text = "Requestor";
         // 
         // labelCompany
         // 
         this.labelCompany.AutoSize = true;
         this.labelCompany.Location = new Point( 49, 227 );
         this.labelCompany.Name = "labelCompany";
         this.labelCompany.Size = new Size( 51, 13 );
         this.labelCompany.TabIndex = 7;
         this.labelCompany.Text = "Company";
         // 
         // labelCustomerEmail
         // 
         this.labelCustomerEmail.AutoSize = true;
         this.labelCustomerEmail.Location = new Point( 57, 294 );
         this.labelCustomerEmail.Name = "labelCustomerEmail";
         this.labelCustomerEmail.Size = new Size( 32, 13 );
         this.labelCustomerEmail.TabIndex = 8;
         this.labelCustomerEmail.Text = "Email";
         // 
         // labelPO
         // 
         this.labelPO.AutoSize = true;
         this.labelPO.Location = new Point( 57, 353 );
         this.labelPO.Name = "labelPO";
         this.labelPO.Size = new Size( 22, 13 );
         this.labelPO.TabIndex = 9;
         this.labelPO.Text = "PO";
         // 
         // labelPreparedName
         // 
         this.labelPreparedName.AutoSize = true;
         this.labelPreparedName.Location = new Point( 251, 163 );
         this.labelPreparedName.Name = "labelPreparedName";
         this.labelPreparedName.Size = new Size( 35, 13 );
         this.labelPreparedName.TabIndex = 10;
         this.labelPreparedName.Text = "Name";
         // 
         // labelPreparersEmail
         // 
         this.labelPreparersEmail.AutoSize = true;
         this.labelPreparersEmail.Location = new Point( 251, 294 );
         this.labelPreparersEmail.Name = "labelPreparersEmail";
         this.labelPreparersEmail.Size = new Size( 32, 13 );
         this.labelPreparersEmail.TabIndex = 11;
         this.labelPreparersEmail.Text = "Email";
         // 
         // textBoxModuleSN
         // 
         this.textBoxModuleSN.Location = new Point( 73, 74 );
         this.textBoxModuleSN.Name = "textBoxModuleSN";
         this.textBoxModuleSN.Size = new Size( 217, 20 );
         this.textBoxModuleSN.TabIndex = 0;
         // 
         // labelModuleSN
         // 
         this.labelModuleSN.AutoSize = true;
         this.labelModuleSN.Font = new Font( "Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.labelModuleSN.Location = new Point( 89, 42 );
         this.labelModuleSN.Name = "labelModuleSN";
         this.labelModuleSN.Size = new Size( 185, 20 );
         this.labelModuleSN.TabIndex = 13;
         this.labelModuleSN.Text = "Module Serial Number";
         // 
         // labelCustomerName
         // 
         this.labelCustomerName.AutoSize = true;
         this.labelCustomerName.Location = new Point( 57, 163 );
         this.labelCustomerName.Name = "labelCustomerName";
         this.labelCustomerName.Size = new Size( 35, 13 );
         this.labelCustomerName.TabIndex = 14;
         this.labelCustomerName.Text = "Name";
         // 
         // labelPreparedBy
         // 
         this.labelPreparedBy.AutoSize = true;
         this.labelPreparedBy.Font = new Font( "Microsoft Sans Serif", 12F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.labelPreparedBy.Location = new Point( 211, 127 );
         this.labelPreparedBy.Name = "labelPreparedBy";
         this.labelPreparedBy.Size = new Size( 107, 20 );
         this.labelPreparedBy.TabIndex = 15;
         this.labelPreparedBy.Text = "Prepared By";
         // 
         // buttonDONE
         // 
         this.buttonDONE.Font = new Font( "Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.buttonDONE.Location = new Point( 115, 431 );
         this.buttonDONE.Name = "buttonDONE";
         this.buttonDONE.Size = new Size( 143, 64 );
         this.buttonDONE.TabIndex = 8;
         this.buttonDONE.Text = "DONE";
         this.buttonDONE.UseVisualStyleBackColor = true;
         this.buttonDONE.Click += new EventHandler( this.buttonDONE_Click );
         // 
         // textBoxCalReportNumber
         // 
         this.textBoxCalReportNumber.Location = new Point( 203, 379 );
         this.textBoxCalReportNumber.Name = "textBoxCalReportNumber";
         this.textBoxCalReportNumber.Size = new Size( 133, 20 );
         this.textBoxCalReportNumber.TabIndex = 7;
         // 
         // labelCalReportNumber
         // 
         this.labelCalReportNumber.AutoSize = true;
         this.labelCalReportNumber.Location = new Point( 199, 353 );
         this.labelCalReportNumber.Name = "labelCalReportNumber";
         this.labelCalReportNumber.Size = new Size( 137, 13 );
         this.labelCalReportNumber.TabIndex = 18;
         this.labelCalReportNumber.Text = "Calibration Reoport Number";
         // 
         // ModCalReportInfo
         // 
         this.AutoScaleDimensions = new SizeF( 6F, 13F );
         this.AutoScaleMode = AutoScaleMode.Font;
         this.ClientSize = new Size( 400, 521 );
         this.Controls.Add( this.labelCalReportNumber );
         this.Controls.Add( this.textBoxCalReportNumber );
         this.Controls.Add( this.buttonDONE );
         this.Controls.Add( this.labelPreparedBy );
         this.Controls.Add( this.labelCustomerName );
         this.Controls.Add( this.labelModuleSN );
         this.Controls.Add( this.textBoxModuleSN );
         this.Controls.Add( this.labelPreparersEmail );
         this.Controls.Add( this.labelPreparedName );
         this.Controls.Add( this.labelPO );
         this.Controls.Add( this.labelCustomerEmail );
         this.Controls.Add( this.labelCompany );
         this.Controls.Add( this.labelRequestor );
         this.Controls.Add( this.textBoxPreparedByEmail );
         this.Controls.Add( this.textBoxPreparedByName );
         this.Controls.Add( this.textBoxRequestorPO );
         this.Controls.Add( this.textBoxRequestorEmail );
         this.Controls.Add( this.textBoxRequestorCompany );
         this.Controls.Add( this.textBoxRequestorName );
         this.Name = "ModCalReportInfo";
         this.Text = "ModCalReportInfo";
         this.ResumeLayout( false );
         this.PerformLayout();
         }
      }
   }
