/*
 * Checks chosen characters of a password without keeping the password, using polynomial secret
 * sharing modulo _knownPrime (14249). CreateSharedSecrets draws a random secret Y0, evaluates a
 * random polynomial with constant term Y0 at x = 1..n for an n-character password, and stores each
 * share minus the matching character code. ModifiedYValuesVector therefore holds Y0 at index 0 and
 * one masked value per character at indexes 1..n, and the long[] constructor reloads it. TestChars
 * adds the typed characters back at the given 1-based positions, rebuilds the value at x = 0 by
 * Lagrange interpolation in JoinShares, and succeeds when it equals Y0.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.Crypto
{
    public class PartialPasswordEngine
    {
        private List<long> _sharesVector;
        private List<long> _coefficients;

        public List<long> ModifiedYValuesVector { get; private set; }

        private readonly long _knownPrime = 14249;

        //------------------------------------------------------------------------------------

        public PartialPasswordEngine()
        {
            ModifiedYValuesVector = new List<long>();
        }

        public PartialPasswordEngine(string password) : this()
        {
            CreateSharedSecrets(password);
        }

        public PartialPasswordEngine(long[] storedYValuesVector) : this()
        {
            // Index 0 must be Y0 and index i the masked share for character position i, as
            // CreateSharedSecrets lays them out.
            ModifiedYValuesVector = storedYValuesVector.ToList();
        }


        //------------------------------------------------------------------------------------

        public void CreateSharedSecrets(string password)
        {
            // One share per character: share x belongs to the character at 1-based position x.
            int numberOfCharacters = password.Length;

            // random number for Y0
            ModifiedYValuesVector.Add((long) (RandomHelper.Get32BitRandomNumber() % _knownPrime));

            // fill Y1 and Y2 with values
            CreateShares(numberOfCharacters, 3);

            // create a list of ints for the ascii values of the characters in the password
            var pass = new List<long>();
            foreach (var ch in password)
            {
                pass.Add(ch);
            }

            // use the ascii values in the password to override Y1 and Y2 entries
            for (var i = 0; i < _sharesVector.Count; i++)
            {
                // Share minus character code, which can be negative: a share of 100 for 'a' (97)
                // stores 3, and TestChars adds 97 back to get 100.
                ModifiedYValuesVector.Add(_sharesVector[i] - pass[i]);
            }


        }

        //------------------------------------------------------------------------------------



        /// <summary>
        /// makes and stores the Ypoints1_prime and Ypoints2_prime 
        /// </summary>
        private void CreateShares(int numberOfShares, int numberOfSharesToReconstruct)
        {
            // Coefficient 0 is Y0, so the polynomial's value at x = 0 is the secret TestChars
            // recovers; Y0 must already be in the vector before this runs.
            _coefficients = new List<long> { ModifiedYValuesVector[0] };

            for (var i = 0; i < numberOfShares; i++)
            {
                // Each further coefficient is a random 32-bit value times 14248. numberOfShares
                // coefficients are drawn, but only the first numberOfSharesToReconstruct (three
                // here) enter the evaluation, giving a degree-2 polynomial.
                decimal coef = RandomHelper.Get32BitRandomNumber() * (_knownPrime - 1);
                _coefficients.Add((long)(Math.Floor(coef)));
            }

            _sharesVector = new List<long>();
            for (var x = 1; x <= numberOfShares; x++)
            {
                var sum = _coefficients[0];
                // Evaluates c0 + c1·x + c2·x² term by term modulo 14249; for example, c0=5, c1=2,
                // c2=1 at x=3 gives 5+6+9 = 20.
                for (var i = 1; i < numberOfSharesToReconstruct; i++)
                    sum = ((sum + (_coefficients[i] * (long)Math.Pow(x, i)) % _knownPrime) % _knownPrime);

                _sharesVector.Add(sum);
            }
        }
        //------------------------------------------------------------------------------------

        public bool TestChars(List<int> charPositions, List<char> chars)
        {
            var shareYValues = new List<long>();
            var numberOfShares = charPositions.Count;

            // Fill shareYvalue list with the y values from the modified y values of the
            // positions.  The shareXvalues are the positions of the characters the user
            // typed.
            for (var i = 0; i < numberOfShares; i++)
            {
                // Positions index ModifiedYValuesVector directly, so they are 1-based, and adding
                // the typed character restores the original share only when the character is
                // correct.
                shareYValues.Add(ModifiedYValuesVector[charPositions[i]] + chars[i]);
            }

            // With three correct characters at distinct positions, interpolation recovers the
            // degree-2 polynomial's constant term.
            var x = JoinShares(charPositions, shareYValues);

            return x == ModifiedYValuesVector[0];
        }

        //------------------------------------------------------------------------------------

        private long JoinShares(List<int> shareXValues, List<long> shareYValues)
        {
            long x = 0;
            for (var shareCounter = 0; shareCounter < shareXValues.Count; shareCounter++)
            {
                long topTemp = 1,
                  bottomTemp = 1;
                for (var bottomIndex = 0; bottomIndex < shareXValues.Count; bottomIndex++)
                    if (shareCounter != bottomIndex)
                    {
                        var currentShareXValue = shareXValues[shareCounter];
                        var otherShareXValue = shareXValues[bottomIndex];
                        // Builds the Lagrange weight at x = 0 as the product of −xj over the
                        // product of (xi − xj). For positions 1, 2 and 3 the weights are 3, −3 and
                        // 1, so the result is 3·y1 − 3·y2 + y3 mod 14249.
                        topTemp = (topTemp * -otherShareXValue) % _knownPrime;
                        bottomTemp = (bottomTemp * (currentShareXValue - otherShareXValue)) % _knownPrime;
                    }

                var shareYValue = shareYValues[shareCounter];

                // ModInverse turns the division by bottomTemp into a multiplication, and adding
                // the modulus before % lifts small negative sums back into range.
                x = ((_knownPrime + x + (shareYValue * topTemp * ModInverse(bottomTemp))) % _knownPrime);
            }
            return x;
        }
        //------------------------------------------------------------------------------------

        private long[] GcdD(long a, long b)
        {
            // Extended Euclid returns [gcd, s, t] with a·s + b·t = gcd; ModInverse uses t.
            if (b == 0)
                return new long[] { a, 1, 0 };

            var t = (long)Math.Floor((double)(a / b));
            var k = a % b;
            var xyk = GcdD(b, k);
            var x_ = xyk[0];
            var y_ = xyk[2];
            var kk = xyk[1] - xyk[2] * t;

            return new[] { x_, y_, kk };
        }


        //------------------------------------------------------------------------------------

        private long ModInverse(long k)
        {
            k = k % _knownPrime;
            // With a = 14249 and b = k, t satisfies k·t ≡ gcd mod 14249, which is the inverse when
            // gcd is 1; a negative k is inverted as −k and the sign is then flipped.
            var r = k < 0 ? -GcdD(_knownPrime, -k)[2] : GcdD(_knownPrime, k)[2];
            // Shifts r into 0..14248 before returning.
            return (_knownPrime + r) % _knownPrime;
        }

        //------------------------------------------------------------------------------------



    }
}
