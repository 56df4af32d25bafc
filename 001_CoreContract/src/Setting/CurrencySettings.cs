/*
 * Holds the currency choice for the application: a fixed catalogue of currency code and name pairs
 * built once per instance, plus the entry currently chosen from it. The constructor fills the
 * catalogue first and then picks the default. The default is looked up inside that list rather
 * than created separately, so SelectedCurrency starts out as one of the list's own items. Both
 * members have public setters and nothing ties them together afterwards, so code that swaps the
 * list or the selection has to keep the two consistent itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Contract.Setting
{
    /// <summary>
    /// [Serializable] lets runtime serializers write the instance's fields. Here those are just the
    /// two auto-property backing fields, so a saved copy keeps both the catalogue and the chosen
    /// item.
    /// </summary>
    [Serializable]
    public class CurrencySettings
    {
        /// <summary>
        /// Every instance gets a freshly allocated list, so two CurrencySettings objects never
        /// share item instances, and changing one catalogue leaves the other untouched. No argument
        /// is taken: the catalogue is fixed in code, and adding or removing a currency means
        /// editing the initializer below. The selection step has to follow the list assignment; run
        /// before it, Currencies would still be null and FirstOrDefault would throw
        /// ArgumentNullException.
        /// </summary>
        public CurrencySettings()
        {
            // The order here is the order in which Currencies enumerates. The first ten codes, AUD
            // through USD, form a block ahead of an alphabetical run that restarts at AED and ends
            // at ZWD. Each code appears only once, so those ten are moved to the front, not
            // repeated. Keep codes unique: the default lookup takes the first match, so a second
            // GBP entry would never be selected by it. Descriptions are free text and include
            // accented characters.
            Currencies = new List<CurrencySettingItem>
            {
                new CurrencySettingItem("AUD", "Australia Dollar"),
                new CurrencySettingItem("CAD", "Canada Dollar"),
                new CurrencySettingItem("CHF", "Switzerland Franc"),
                new CurrencySettingItem("CNY", "China Yuan Renminbi"),
                new CurrencySettingItem("EUR", "Euro Member Countries"),
                new CurrencySettingItem("GBP", "United Kingdom Pound"),
                new CurrencySettingItem("HKD", "Hong Kong Dollar"),
                new CurrencySettingItem("JPY", "Japan Yen"),
                new CurrencySettingItem("NZD", "New Zealand Dollar"),
                new CurrencySettingItem("USD", "United States Dollar"),
                new CurrencySettingItem("AED", "United Arab Emirates Dirham"),
                new CurrencySettingItem("AFN", "Afghanistan Afghani"),
                new CurrencySettingItem("ALL", "Albania Lek"),
                new CurrencySettingItem("AMD", "Armenia Dram"),
                new CurrencySettingItem("ANG", "Netherlands Antilles Guilder"),
                new CurrencySettingItem("AOA", "Angola Kwanza"),
                new CurrencySettingItem("ARS", "Argentina Peso"),
                new CurrencySettingItem("AWG", "Aruba Guilder"),
                new CurrencySettingItem("AZN", "Azerbaijan New Manat"),
                new CurrencySettingItem("BAM", "Bosnia and Herzegovina Convertible Marka"),
                new CurrencySettingItem("BBD", "Barbados Dollar"),
                new CurrencySettingItem("BDT", "Bangladesh Taka"),
                new CurrencySettingItem("BGN", "Bulgaria Lev"),
                new CurrencySettingItem("BHD", "Bahrain Dinar"),
                new CurrencySettingItem("BIF", "Burundi Franc"),
                new CurrencySettingItem("BMD", "Bermuda Dollar"),
                new CurrencySettingItem("BND", "Brunei Darussalam Dollar"),
                new CurrencySettingItem("BOB", "Bolivia Boliviano"),
                new CurrencySettingItem("BRL", "Brazil Real"),
                new CurrencySettingItem("BSD", "Bahamas Dollar"),
                new CurrencySettingItem("BTN", "Bhutan Ngultrum"),
                new CurrencySettingItem("BWP", "Botswana Pula"),
                new CurrencySettingItem("BYR", "Belarus Ruble"),
                new CurrencySettingItem("BZD", "Belize Dollar"),
                new CurrencySettingItem("CDF", "Congo/Kinshasa Franc"),
                new CurrencySettingItem("CLP", "Chile Peso"),
                new CurrencySettingItem("COP", "Colombia Peso"),
                new CurrencySettingItem("CRC", "Costa Rica Colon"),
                new CurrencySettingItem("CUC", "Cuba Convertible Peso"),
                new CurrencySettingItem("CUP", "Cuba Peso"),
                new CurrencySettingItem("CVE", "Cape Verde Escudo"),
                new CurrencySettingItem("CZK", "Czech Republic Koruna"),
                new CurrencySettingItem("DJF", "Djibouti Franc"),
                new CurrencySettingItem("DKK", "Denmark Krone"),
                new CurrencySettingItem("DOP", "Dominican Republic Peso"),
                new CurrencySettingItem("DZD", "Algeria Dinar"),
                new CurrencySettingItem("EGP", "Egypt Pound"),
                new CurrencySettingItem("ERN", "Eritrea Nakfa"),
                new CurrencySettingItem("ETB", "Ethiopia Birr"),
                new CurrencySettingItem("FJD", "Fiji Dollar"),
                new CurrencySettingItem("FKP", "Falkland Islands (Malvinas) Pound"),
                new CurrencySettingItem("GEL", "Georgia Lari"),
                new CurrencySettingItem("GGP", "Guernsey Pound"),
                new CurrencySettingItem("GHS", "Ghana Cedi"),
                new CurrencySettingItem("GIP", "Gibraltar Pound"),
                new CurrencySettingItem("GMD", "Gambia Dalasi"),
                new CurrencySettingItem("GNF", "Guinea Franc"),
                new CurrencySettingItem("GTQ", "Guatemala Quetzal"),
                new CurrencySettingItem("GYD", "Guyana Dollar"),
                new CurrencySettingItem("HNL", "Honduras Lempira"),
                new CurrencySettingItem("HRK", "Croatia Kuna"),
                new CurrencySettingItem("HTG", "Haiti Gourde"),
                new CurrencySettingItem("HUF", "Hungary Forint"),
                new CurrencySettingItem("IDR", "Indonesia Rupiah"),
                new CurrencySettingItem("ILS", "Israel Shekel"),
                new CurrencySettingItem("IMP", "Isle of Man Pound"),
                new CurrencySettingItem("INR", "India Rupee"),
                new CurrencySettingItem("IQD", "Iraq Dinar"),
                new CurrencySettingItem("IRR", "Iran Rial"),
                new CurrencySettingItem("ISK", "Iceland Krona"),
                new CurrencySettingItem("JEP", "Jersey Pound"),
                new CurrencySettingItem("JMD", "Jamaica Dollar"),
                new CurrencySettingItem("JOD", "Jordan Dinar"),
                new CurrencySettingItem("KES", "Kenya Shilling"),
                new CurrencySettingItem("KGS", "Kyrgyzstan Som"),
                new CurrencySettingItem("KHR", "Cambodia Riel"),
                new CurrencySettingItem("KMF", "Comoros Franc"),
                new CurrencySettingItem("KPW", "Korea (North) Won"),
                new CurrencySettingItem("KRW", "Korea (South) Won"),
                new CurrencySettingItem("KWD", "Kuwait Dinar"),
                new CurrencySettingItem("KYD", "Cayman Islands Dollar"),
                new CurrencySettingItem("KZT", "Kazakhstan Tenge"),
                new CurrencySettingItem("LAK", "Laos Kip"),
                new CurrencySettingItem("LBP", "Lebanon Pound"),
                new CurrencySettingItem("LKR", "Sri Lanka Rupee"),
                new CurrencySettingItem("LRD", "Liberia Dollar"),
                new CurrencySettingItem("LSL", "Lesotho Loti"),
                new CurrencySettingItem("LYD", "Libya Dinar"),
                new CurrencySettingItem("MAD", "Morocco Dirham"),
                new CurrencySettingItem("MDL", "Moldova Leu"),
                new CurrencySettingItem("MGA", "Madagascar Ariary"),
                new CurrencySettingItem("MKD", "Macedonia Denar"),
                new CurrencySettingItem("MMK", "Myanmar (Burma) Kyat"),
                new CurrencySettingItem("MNT", "Mongolia Tughrik"),
                new CurrencySettingItem("MOP", "Macau Pataca"),
                new CurrencySettingItem("MRO", "Mauritania Ouguiya"),
                new CurrencySettingItem("MUR", "Mauritius Rupee"),
                new CurrencySettingItem("MVR", "Maldives (Maldive Islands) Rufiyaa"),
                new CurrencySettingItem("MWK", "Malawi Kwacha"),
                new CurrencySettingItem("MXN", "Mexico Peso"),
                new CurrencySettingItem("MYR", "Malaysia Ringgit"),
                new CurrencySettingItem("MZN", "Mozambique Metical"),
                new CurrencySettingItem("NAD", "Namibia Dollar"),
                new CurrencySettingItem("NGN", "Nigeria Naira"),
                new CurrencySettingItem("NIO", "Nicaragua Cordoba"),
                new CurrencySettingItem("NOK", "Norway Krone"),
                new CurrencySettingItem("NPR", "Nepal Rupee"),
                new CurrencySettingItem("OMR", "Oman Rial"),
                new CurrencySettingItem("PAB", "Panama Balboa"),
                new CurrencySettingItem("PEN", "Peru Nuevo Sol"),
                new CurrencySettingItem("PGK", "Papua New Guinea Kina"),
                new CurrencySettingItem("PHP", "Philippines Peso"),
                new CurrencySettingItem("PKR", "Pakistan Rupee"),
                new CurrencySettingItem("PLN", "Poland Zloty"),
                new CurrencySettingItem("PYG", "Paraguay Guarani"),
                new CurrencySettingItem("QAR", "Qatar Riyal"),
                new CurrencySettingItem("RON", "Romania New Leu"),
                new CurrencySettingItem("RSD", "Serbia Dinar"),
                new CurrencySettingItem("RUB", "Russia Ruble"),
                new CurrencySettingItem("RWF", "Rwanda Franc"),
                new CurrencySettingItem("SAR", "Saudi Arabia Riyal"),
                new CurrencySettingItem("SBD", "Solomon Islands Dollar"),
                new CurrencySettingItem("SCR", "Seychelles Rupee"),
                new CurrencySettingItem("SDG", "Sudan Pound"),
                new CurrencySettingItem("SEK", "Sweden Krona"),
                new CurrencySettingItem("SGD", "Singapore Dollar"),
                new CurrencySettingItem("SHP", "Saint Helena Pound"),
                new CurrencySettingItem("SLL", "Sierra Leone Leone"),
                new CurrencySettingItem("SOS", "Somalia Shilling"),
                new CurrencySettingItem("SPL", "Seborga Luigino"),
                new CurrencySettingItem("SRD", "Suriname Dollar"),
                new CurrencySettingItem("STD", "São Tomé and Príncipe Dobra"),
                new CurrencySettingItem("SVC", "El Salvador Colon"),
                new CurrencySettingItem("SYP", "Syria Pound"),
                new CurrencySettingItem("SZL", "Swaziland Lilangeni"),
                new CurrencySettingItem("THB", "Thailand Baht"),
                new CurrencySettingItem("TJS", "Tajikistan Somoni"),
                new CurrencySettingItem("TMT", "Turkmenistan Manat"),
                new CurrencySettingItem("TND", "Tunisia Dinar"),
                new CurrencySettingItem("TOP", "Tonga Pa'anga"),
                new CurrencySettingItem("TRY", "Turkey Lira"),
                new CurrencySettingItem("TTD", "Trinidad and Tobago Dollar"),
                new CurrencySettingItem("TVD", "Tuvalu Dollar"),
                new CurrencySettingItem("TWD", "Taiwan New Dollar"),
                new CurrencySettingItem("TZS", "Tanzania Shilling"),
                new CurrencySettingItem("UAH", "Ukraine Hryvnia"),
                new CurrencySettingItem("UGX", "Uganda Shilling"),
                new CurrencySettingItem("UYU", "Uruguay Peso"),
                new CurrencySettingItem("UZS", "Uzbekistan Som"),
                new CurrencySettingItem("VEF", "Venezuela Bolivar"),
                new CurrencySettingItem("VND", "Viet Nam Dong"),
                new CurrencySettingItem("VUV", "Vanuatu Vatu"),
                new CurrencySettingItem("WST", "Samoa Tala"),
                new CurrencySettingItem("XAF", "Communauté Financière Africaine (BEAC) CFA Franc BEAC"),
                new CurrencySettingItem("XCD", "East Caribbean Dollar"),
                new CurrencySettingItem("XDR", "International Monetary Fund (IMF) Special Drawing Rights"),
                new CurrencySettingItem("XOF", "Communauté Financière Africaine (BCEAO) Franc"),
                new CurrencySettingItem("XPF", "Comptoirs Français du Pacifique (CFP) Franc"),
                new CurrencySettingItem("YER", "Yemen Rial"),
                new CurrencySettingItem("ZAR", "South Africa Rand"),
                new CurrencySettingItem("ZMW", "Zambia Kwacha"),
                new CurrencySettingItem("ZWD", "Zimbabwe Dollar")
            };
            // The lookup compares IsoCode with ==, an ordinal, case-sensitive string match, so it
            // finds the entry only if the code passed to CurrencySettingItem surfaces unchanged in
            // IsoCode; "gbp" would not match. FirstOrDefault returns the first hit, or null when
            // nothing matches, so removing the GBP line above leaves SelectedCurrency null rather
            // than throwing. Because the match is an element of Currencies, the default selection
            // is reference-equal to a list item, and comparisons by reference against that list
            // succeed.
            SelectedCurrency = Currencies.FirstOrDefault(c => c.IsoCode == "GBP");
        }

        /// <summary>
        /// Holds one chosen item, or null when the default lookup failed or a caller assigns null;
        /// nothing checks that an assigned value is contained in Currencies. As an auto-property it
        /// raises no change notification, so a bound view will not refresh when code replaces it.
        /// </summary>
        public CurrencySettingItem SelectedCurrency { get; set; }
        /// <summary>
        /// Replacing the list through this setter does not revisit SelectedCurrency, so the old
        /// selection can point at an object that is no longer in the new list; reselect after
        /// swapping it. Changing the list in place raises no notification either, because it is a
        /// plain List rather than an observable collection.
        /// </summary>
        public List<CurrencySettingItem> Currencies { get; set; }
    }
}
