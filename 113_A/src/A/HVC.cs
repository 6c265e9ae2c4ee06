/*
 * Tokenizes a path string, returning one token per call to H, which stores the kind in
 * CurrentToken and fills Command or Number as a side effect. A single cursor, position, drives all
 * reading and starts before the first character. ReadNextChar advances it past whitespace,
 * ReadInteger and ReadFormulaValue leave it on the last character they consume, and
 * PeekPreviousChar looks back without moving it. The letters M, L, R, X and E in either case
 * become command tokens. Digit runs and @-references into the formula table become number tokens,
 * and empty comma slots yield zero. G rewinds the cursor so the string can be read again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace A
{
    internal class HVC
    {
        /// <summary>
        /// Command codes. H only ever assigns A, B, G, D and E.
        /// </summary>
        public enum GVC : int
        {
            A,
            B,
            C,
            D,
            E,
            F,
            G,
            H,
            I,
            J,
            K,
            L,
            M,
            N,
            O,
            P,
        }
        /// <summary>
        /// Token kinds as H uses them: A for an unreadable character or failed number, B for a
        /// command, C for any other letter, D for a number and E for the end of input.
        /// </summary>
        public enum FVC: int
        {
            A,
            B,
            C,
            D,
            E,
        }
        private string path = string.Empty;
        private PDD formulas;
        /// <summary>
        /// Starts at -1 so that the first ReadNextChar lands on index 0.
        /// </summary>
        private int position = -1;
        private GVC command;
        private double number;
        private FVC currentToken;
        public HVC(string path, PDD formulas)
        {
            this.path = path;
            // A missing formula table is replaced by an empty one, so '@' lookups go to an empty
            // table instead of a null reference.
            this.formulas = formulas != null ? formulas : new PDD(null, null);
        }
        public GVC Command { get { return command; } private set { command = value; } }
        public double Number { get { return number; } private set { number = value; } }
        public FVC CurrentToken { get { return currentToken; } private set { currentToken = value; } }
        public void G()
        {
            // Rewinds to before the first character. Command, Number and CurrentToken keep their
            // last values until the next H.
            position = -1;
        }
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
        public FVC H()
        {
            char? current = ReadNextChar();
            while (current.HasValue)
            {
                switch (current.Value)
                {
                    case 'M':
                    case 'm':
                        {
                            Command = GVC.A;
                            CurrentToken = FVC.B;
                            return CurrentToken;
                        }
                    case 'L':
                    case 'l':
                        {
                            Command = GVC.B;
                            CurrentToken = FVC.B;
                            return CurrentToken;
                        }
                    case 'R':
                    case 'r':
                        {
                            Command = GVC.G;
                            CurrentToken = FVC.B;
                            return CurrentToken;
                        }
                    case 'X':
                    case 'x':
                        {
                            Command = GVC.D;
                            CurrentToken = FVC.B;
                            return CurrentToken;
                        }
                    case 'E':
                    case 'e':
                        {
                            Command = GVC.E;
                            CurrentToken = FVC.B;
                            return CurrentToken;
                        }
                    // A comma right after a command, or a comma whose previous non-whitespace
                    // character is another comma, stands for an omitted value and yields 0. For
                    // example, 'l 10,,20' reads as command, 10, 0, 20. Any other comma is a plain
                    // separator, and scanning continues with the next character.
                    case ',':
                        {
                            if (CurrentToken == FVC.B)
                            {
                                CurrentToken = FVC.D;
                                Number = 0;
                                return CurrentToken;
                            }
                            char? previous = PeekPreviousChar();
                            if (previous == ',')
                            {
                                Number = 0;
                                CurrentToken = FVC.D;
                                return CurrentToken;
                            }
                            break;
                        }
                    // ReadNextChar reports the end of input as '\0', so a literal NUL in the path
                    // also ends the stream.
                    case '\0':
                        {
                            CurrentToken = FVC.E;
                            return CurrentToken;
                        }
                    case '@':
                        {
                            // '@n' is replaced by entry n of the formula table, truncated to an
                            // integer. A missing or negative index gives an A token.
                            int? value = ReadFormulaValue();
                            if (value != null)
                            {
                                CurrentToken = FVC.D;
                                Number = value.Value;
                                return CurrentToken;
                            }
                            CurrentToken = FVC.A;
                            return CurrentToken;
                        }
                    default:
                        {
                            // Letters other than the five commands give a C token without a value
                            // and without changing Command.
                            if (char.IsLetter(current.Value))
                            {
                                CurrentToken = FVC.C;
                                return CurrentToken;
                            }
                            // Anything else, such as a sign or a digit, starts a number read from
                            // the current character. A character that does not begin a valid
                            // integer, such as '.' in '.5', yields an A token.
                            int? value = ReadInteger();
                            if (value != null)
                            {
                                CurrentToken = FVC.D;
                                Number = value.Value;
                                return CurrentToken;
                            }
                            CurrentToken = FVC.A;
                            return CurrentToken;
                        }
                }
                current = ReadNextChar();
            }
            CurrentToken = FVC.A;
            return CurrentToken;
        }
        private int? ReadFormulaValue()
        {
            // Steps past the '@' so the index is read from the next character.
            position++;
            int? index = ReadInteger();
            if (index != null)
            {
                if (index >= 0)
                {
                    return (int)formulas.E(index.Value);
                }
            }
            return null;
        }
        /// <summary>
        /// Takes the character at the cursor plus every digit that follows it and parses them as
        /// one integer, so a leading '-' acts as a sign: at '-' in '-12,' the text is '-12'. On
        /// success the cursor rests on the last digit, so the next ReadNextChar moves past it. On
        /// failure, including a digit run too large for int, null is returned and the cursor stays
        /// put.
        /// </summary>
        private int? ReadInteger()
        {
            if (position >= path.Length)
            {
                return null;
            }
            int start = position;
            int length = 1;
            int index = start + 1;
            while (index < path.Length)
            {
                if (!char.IsDigit(path[index]))
                {
                    break;
                }
                index++;
                length++;
            }
            string text = path.Substring(start, length);
            int value;
            if (int.TryParse(text, out value))
            {
                position += length - 1;
                return value;
            }
            return null;
        }
        /// <summary>
        /// Looks back from the character before the cursor, skipping whitespace, without moving the
        /// cursor. A cursor past the end is clamped so the scan starts at the last character.
        /// </summary>
        private char? PeekPreviousChar()
        {
            int index = position;
            if (index >= path.Length)
            {
                index = path.Length;
            }
            index--;
            while (index >= 0)
            {
                char character = path[index];
                if (!char.IsWhiteSpace(character))
                {
                    return character;
                }
                index--;
            }
            return null;
        }
        /// <summary>
        /// Moves the cursor to the next non-whitespace character. Running off the end, or already
        /// being past it, gives '\0' so that H emits the end token.
        /// </summary>
        private char? ReadNextChar()
        {
            if (position >= path.Length)
            {
                return '\0';
            }
            position++;
            while (position < path.Length)
            {
                char character = path[position];
                if (!char.IsWhiteSpace(character))
                {
                    return character;
                }
                position++;
            }
            if (position >= path.Length)
            {
                return '\0';
            }
            return null;
        }
    }
}
