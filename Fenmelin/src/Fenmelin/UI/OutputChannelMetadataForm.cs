/*
 * A WinForms dialog that reads and writes three text fields in one output channel's nonvolatile
 * memory through a BlockingCommandInterpreter. The serial number, part number and board revision
 * sit in 64-byte slots at addresses 0, 64 and 128. Read sends a ReadNvmCommand for each slot and
 * turns the returned bytes into text. Write checks every field's length first, then sends each
 * field as ASCII with a trailing zero byte in a WriteNvmCommand, and clears the fields if all
 * three succeed. A non-normal response throws, and the button handler shows the error in a message
 * box; with a null interpreter, Read and Write do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SolreNix.SystemB;

namespace Fenmelin.UI
   {
   public class OutputChannelMetadataForm : Form
      {
      BlockingCommandInterpreter _bci;
      int _zeroBasedChannel;
      /// <summary>
      /// Holds the three entry controls so that validation and clearing can loop over them.
      /// </summary>
      List<Control> _fields = new List<Control>();

      private IContainer components;
      private TextBox textBoxSerialNumber;
      private Label label1;
      private Label label2;
      private Label label3;
      private Button buttonRead;
      private Button buttonWrite;
      private Button buttonClose;
      private ComboBox comboBoxPartNumber;
      private ComboBox comboBoxBoardRev;

      public OutputChannelMetadataForm( BlockingCommandInterpreter bci, int zeroBasedChannel )
         {
         InitializeComponent();

         _bci = bci;
         _zeroBasedChannel = zeroBasedChannel;
         _fields.Add( comboBoxBoardRev );
         _fields.Add( comboBoxPartNumber );
         _fields.Add( textBoxSerialNumber );
         }

      private void buttonClose_Click( object sender, EventArgs e )
         {
         Close();
         }

      private void buttonRead_Click( object sender, EventArgs e )
         {
         if( _bci != null )
            {
            try
               {
               // Reads run in sequence, so if one throws, the fields before it keep their new text
               // and the fields after it are left as they were.
               ReadField( textBoxSerialNumber, 0 );
               ReadField( comboBoxPartNumber, 64 );
               ReadField( comboBoxBoardRev, 128 );
               }
            catch( Exception ex )
               {
               MessageBox.Show( "Error reading from output channel: \n" + ex.ToString() );
               }
            }
         }

      /// <summary>
      /// Verify that the passed string meets length requirements
      /// </summary>
      /// <param name="data"></param>
      /// <returns></returns>
      bool ValidateLength( string data )
         {
         // A null string fails and a 64-character string passes, but a 65-character one fails.
         return ( data != null ) && ( data.Length <= 64 );
         }

      /// <summary>
      /// Verify fields are in conformance
      /// </summary>
      /// <returns></returns>
      bool ValidateFields()
         {
         foreach( Control f in _fields )
            {
            if( !ValidateLength( f.Text ) )
               {
               return false;
               }
            }

         return true;
         }

      /// <summary>
      /// Clear all entry fields
      /// </summary>
      void ClearFields()
         {
         foreach( Control f in _fields )
            {
            // Setting Text to null leaves the control showing an empty field.
            f.Text = null;
            f.Invalidate();
            }
         }

      byte[] GetBytes( string str )
         {
         ASCIIEncoding encoding = new ASCIIEncoding();
         // The array is one byte longer than the string so its last byte is a zero terminator; for
         // example, "A" becomes two bytes, 'A' then 0.
         byte[] temp = new byte[str.Length + 1];

         System.Buffer.BlockCopy( encoding.GetBytes( str ), 0, temp, 0, str.Length );
         temp[str.Length] = 0;

         return temp;
         }

      string GetString( byte[] str )
         {
         // The payload must hold at least 3 leading bytes plus 64 data bytes; bytes 3 to 66 are
         // copied, and any zero bytes in that range come back as NUL characters in the string.
         if( str.Length < 67 )
            {
            throw new Exception( "Data must be 64 bytes" );
            }
         byte[] temp = new byte[64];
         for( int i = 0; i < 64; i++ )
            {
            temp[i] = str[i + 3];
            }

         return new ASCIIEncoding().GetString( temp );
         }

      void WriteField( Control box, int address )
         {
         // Sends only the text bytes plus the terminator, so a short value does not fill its whole
         // 64-byte slot.
         CommandResponse response = _bci.Execute( new WriteNvmCommand( _zeroBasedChannel, address, GetBytes( box.Text ) ) );

         if( response.Status != CommandResponseStatus.Normal )
            {
            throw new Exception( "Error writing " + box.Name );
            }
         }

      void ReadField( Control box, int address )
         {
         CommandResponse response = _bci.Execute( new ReadNvmCommand( _zeroBasedChannel, address, 64 ) );

         if( response.Status != CommandResponseStatus.Normal )
            {
            throw new Exception( "Error reading " + box.Name );
            }

         // Only the first response data item is decoded.
         box.Text = GetString( response.ReponseData[0].GetData() );
         }

      private void buttonWrite_Click( object sender, EventArgs e )
         {
         if( _bci != null )
            {
            try
               {
               // If input data is bad, notify the user and discard inputs
               if( !ValidateFields() )
                  {
                  MessageBox.Show( "One or more invalid fields. No data written." );
                  return;
                  }

               // If a later write throws, the earlier slots stay written and the exception skips
               // ClearFields, so the fields keep their text.
               WriteField( textBoxSerialNumber, 0 );
               WriteField( comboBoxPartNumber, 64 );
               WriteField( comboBoxBoardRev, 128 );

               // Clear fields upon successfull write
               ClearFields();
               }
            catch( Exception ex )
               {
               MessageBox.Show( "Error writing to output channel: \n" + ex.ToString() );
               }
            }
         }

      protected override void Dispose( bool disposing )
         {
         if( disposing && ( components != null ) )
            {
            components.Dispose();
            }
         base.Dispose( disposing );
         }

      private void InitializeComponent()
         {
         this.textBoxSerialNumber = new TextBox();
         this.label1 = new Label();
         this.label2 = new Label();
         this.label3 = new Label();
         this.buttonRead = new Button();
         this.buttonWrite = new Button();
         this.buttonClose = new Button();
         this.comboBoxPartNumber = new ComboBox();
         this.comboBoxBoardRev = new ComboBox();
         this.SuspendLayout();
         // 
         // textBoxSerialNumber
         // 
         this.textBoxSerialNumber.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.textBoxSerialNumber.Location = new Point( 12, 30 );
         this.textBoxSerialNumber.Name = "textBoxSerialNumber";
         this.textBoxSerialNumber.Size = new Size( 207, 22 );
         this.textBoxSerialNumber.TabIndex = 0;
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.label1.Location = new Point( 9, 9 );
         this.label1.Name = "label1";
         this.label1.Size = new Size( 94, 16 );
         this.label1.TabIndex = 3;
         this.label1.Text = "Serial Number";
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.label2.Location = new Point( 9, 59 );
         this.label2.Name = "label2";
         this.label2.Size = new Size( 83, 16 );
         this.label2.TabIndex = 4;
         this.label2.Text = "Part Number";
         // 
         // label3
         // 
         this.label3.AutoSize = true;
         this.label3.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.label3.Location = new Point( 9, 113 );
         this.label3.Name = "label3";
         this.label3.Size = new Size( 73, 16 );
         this.label3.TabIndex = 5;
         this.label3.Text = "Board Rev";
         // 
         // buttonRead
         // 
         this.buttonRead.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.buttonRead.Location = new Point( 256, 16 );
         this.buttonRead.Name = "buttonRead";
         this.buttonRead.Size = new Size( 75, 41 );
         this.buttonRead.TabIndex = 6;
         this.buttonRead.Text = "Read";
         this.buttonRead.UseVisualStyleBackColor = true;
         this.buttonRead.Click += new EventHandler( this.buttonRead_Click );
         // 
         // buttonWrite
         // 
         this.buttonWrite.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.buttonWrite.Location = new Point( 256, 69 );
         this.buttonWrite.Name = "buttonWrite";
         this.buttonWrite.Size = new Size( 75, 41 );
         this.buttonWrite.TabIndex = 7;
         this.buttonWrite.Text = "Write";
         this.buttonWrite.UseVisualStyleBackColor = true;
         this.buttonWrite.Click += new EventHandler( this.buttonWrite_Click );
         // 
         // buttonClose
         // 
         this.buttonClose.Font = new Font( "Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ( (byte)( 0 ) ) );
         this.buttonClose.Location = new Point( 256, 130 );
         this.buttonClose.Name = "buttonClose";
         this.buttonClose.Size = new Size( 75, 41 );
         this.buttonClose.TabIndex = 8;
         this.buttonClose.Text = "Close";
         this.buttonClose.UseVisualStyleBackColor = true;
         this.buttonClose.Click += new EventHandler( this.buttonClose_Click );
         // 
         // comboBoxPartNumber
         // 
         this.comboBoxPartNumber.FormattingEnabled = true;
         this.comboBoxPartNumber.Items.AddRange( new object[] {
            "710165-01",
            "710165-02",
            "710165-03",
            "701455-01"} );
         this.comboBoxPartNumber.Location = new Point( 12, 84 );
         this.comboBoxPartNumber.Name = "comboBoxPartNumber";
         this.comboBoxPartNumber.Size = new Size( 207, 21 );
         this.comboBoxPartNumber.TabIndex = 9;
         // 
         // comboBoxBoardRev
         // 
         this.comboBoxBoardRev.FormattingEnabled = true;
         this.comboBoxBoardRev.Items.AddRange( new object[] {
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J"} );
         this.comboBoxBoardRev.Location = new Point( 12, 141 );
         this.comboBoxBoardRev.Name = "comboBoxBoardRev";
         this.comboBoxBoardRev.Size = new Size( 207, 21 );
         this.comboBoxBoardRev.TabIndex = 10;
         // 
         // OutputChannelMetadataForm
         // 
         this.AutoScaleDimensions = new SizeF( 6F, 13F );
         this.AutoScaleMode = AutoScaleMode.Font;
         this.ClientSize = new Size( 347, 183 );
         this.Controls.Add( this.comboBoxBoardRev );
         this.Controls.Add( this.comboBoxPartNumber );
         this.Controls.Add( this.buttonClose );
         this.Controls.Add( this.buttonWrite );
         this.Controls.Add( this.buttonRead );
         this.Controls.Add( this.label3 );
         this.Controls.Add( this.label2 );
         this.Controls.Add( this.label1 );
         this.Controls.Add( this.textBoxSerialNumber );
         this.FormBorderStyle = FormBorderStyle.Fixed3D;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "OutputChannelMetadataForm";
         this.SizeGripStyle = SizeGripStyle.Hide;
         this.Text = "Output Channel Data";
         this.ResumeLayout( false );
         this.PerformLayout();
         }
      }
   }
