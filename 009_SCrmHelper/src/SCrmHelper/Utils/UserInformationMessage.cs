/*
 * Holds the settings for a message shown to a user: its text, its position, whether it is an alert
 * or a prompt, a fatal flag and an optional size. The properties are plain get/set wrappers over
 * private fields that carry the defaults. The static Wrap helper breaks long text into lines and
 * does not use any instance.
 */
using System;
using System.Collections.Generic;

namespace SilverCRMHelper
{
    public class UserInformationMessage
    {
        private string _message = null;
        private Postion _position = Postion.Center;
        private MessageTypes _messageType = MessageTypes.alert;
        private bool _isFatal = false;
        /// <summary>
        /// Null means no custom size has been set.
        /// </summary>
        private int? _customHeight = null;
        private int? _customWidth = null;

        public enum Postion
        {
            Top = 1,
            Center = 2,
            Bottom = 3
        }

        public enum MessageTypes
        {
            alert = 1,
            prompt = 2
        }

        public Postion messagePosition
        {
            get { return _position; }
            set { _position = value; }
        }

        public bool isFatal
        {
            get { return _isFatal; }
            set { _isFatal = value; }
        }

        public string message
        {
            get { return _message; }
            set { _message = value; }
        }

        public MessageTypes messageType
        {
            get { return _messageType; }
            set { _messageType = value; }
        }

        public int? customHeight
        {
            get { return _customHeight; }
            set { _customHeight = value; }
        }

        public int? customWidth
        {
            get { return _customWidth; }
            set { _customWidth = value; }
        }

        /// <summary>
        /// Wrap does not read this field; its limit comes from its maxLength argument.
        /// </summary>
        public static int recommededMessageLineLength = 65;

        public static string Wrap(string text, int maxLength)
        {
            // Newlines and tabs become spaces, and a space is added after '.', '>', ',' and ';' so
            // that they become split points. Doubled spaces give empty words, which are skipped
            // below.
            text = text.Replace("\n", " ");
            text = text.Replace("\r", " ");
            text = text.Replace(".", ". ");
            text = text.Replace(">", "> ");
            text = text.Replace("\t", " ");
            text = text.Replace(",", ", ");
            text = text.Replace(";", "; ");

            var words = text.Split(' ');
            var currentLength = 0;
            var rows = new List<string>();
            var row = "";
            var curValue = false;

            foreach (var word in words)
            {

                if (word.Length > 0)
                {
                    //Control this is a XML Schema
                    if (word.Substring(0, 1) == "<") curValue = true;

                    // Once a word starts with '<', words are joined onto the current row whatever
                    // their length, until a word containing '>'. A row ending in '.' is joined
                    // without a space, which undoes the space inserted above.
                    if (curValue)
                    {
                        //concatenate when a files is specified
                        if (row.EndsWith("."))
                        {
                            row += word;
                        }
                        else
                            row = row + " " + word;
                        currentLength += word.Length + 1;

                        //Control for ends
                        if (word.IndexOf(">") > -1) curValue = false;
                        continue;
                    }

                    // The first row begins with a space because row starts empty. For example,
                    // with maxLength 65, currentLength 60 and a 4-letter word, 60+4+1 is not below
                    // 65, so a new row starts.
                    if (currentLength + word.Length + 1 < maxLength)
                    {
                        row = row + " " + word;
                        currentLength += word.Length + 1;
                    }
                    else
                    {
                        // If the very first word is too long, this adds an empty row.
                        rows.Add(row);
                        row = word;
                        currentLength = word.Length;

                    }
                }
            }

            if (row != "") rows.Add(row);
            var output = String.Empty;
            foreach (var r in rows)
            {
                // Every row is prefixed with a newline, so non-empty output starts with one, and
                // empty input returns an empty string.
                output += System.Environment.NewLine + r;
            }
            return output;

        }
    }
}
