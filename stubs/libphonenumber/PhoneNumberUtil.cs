// Stand-in for libphonenumber's Java-style API (com.google.i18n.phonenumbers): a thin shim that hands
// parse and format on to libphonenumber-csharp (PhoneNumbers.*). A text that is not a phone number
// throws PhoneNumbers.NumberParseException.
namespace com.google.i18n.phonenumbers
{
    public class Phonenumber
    {
        /// <summary>
        /// Exposes no getters, unlike libphonenumber's Phonenumber.PhoneNumber, which has
        /// getCountryCode, getNationalNumber and others.
        /// </summary>
        public class PhoneNumber
        {
            internal PhoneNumber(PhoneNumbers.PhoneNumber number)
            {
                Number = number;
            }

            internal PhoneNumbers.PhoneNumber Number { get; private set; }
        }
    }

    public class PhoneNumberUtil
    {
        public enum PhoneNumberFormat
        {
            /// <summary>
            /// Only E164 exists here; libphonenumber also has INTERNATIONAL, NATIONAL and RFC3966.
            /// </summary>
            E164
        }

        private static readonly PhoneNumberUtil instance = new PhoneNumberUtil();
        private readonly PhoneNumbers.PhoneNumberUtil util = PhoneNumbers.PhoneNumberUtil.GetInstance();

        private PhoneNumberUtil()
        {
        }

        public static PhoneNumberUtil getInstance()
        {
            return instance;
        }

        public Phonenumber.PhoneNumber parse(string numberToParse, string defaultRegion)
        {
            return new Phonenumber.PhoneNumber(util.Parse(numberToParse, defaultRegion));
        }

        public string format(Phonenumber.PhoneNumber number, PhoneNumberFormat numberFormat)
        {
            return util.Format(number.Number, ToPhoneNumbers(numberFormat));
        }

        private static PhoneNumbers.PhoneNumberFormat ToPhoneNumbers(PhoneNumberFormat numberFormat)
        {
            switch (numberFormat)
            {
                case PhoneNumberFormat.E164:
                    return PhoneNumbers.PhoneNumberFormat.E164;
                default:
                    throw new System.ArgumentOutOfRangeException("numberFormat");
            }
        }
    }
}
