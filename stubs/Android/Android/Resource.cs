// Stand-in for Android.Resource (Mono.Android): the framework's own resource ids, with Android's real values.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Attribute
        {
            public const int AlertDialogIcon = 16843605;
        }

        public sealed partial class Color
        {
            public const int White = 17170443;
            public const int Black = 17170444;
            public const int Transparent = 17170445;
            public const int HoloBlueLight = 17170450;
            public const int HoloGreenLight = 17170452;
            public const int HoloRedLight = 17170454;
            public const int HoloOrangeLight = 17170456;
        }

        public sealed partial class Drawable
        {
        }

        public sealed partial class Id
        {
            public const int Content = 16908290;
            public const int Edit = 16908291;
            public const int Empty = 16908292;
            public const int Icon = 16908294;
            public const int Input = 16908297;
            public const int List = 16908298;
            public const int Message = 16908299;
            public const int Summary = 16908304;
            public const int Text1 = 16908308;
            public const int Title = 16908310;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Home = 16908332;
        }

        public sealed partial class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleListItem2 = 17367044;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleListItemSingleChoice = 17367055;
            public const int SelectDialogItem = 17367057;
            public const int SelectDialogSingleChoice = 17367058;
        }

        public sealed partial class String
        {
            public const int Cancel = 17039360;
            public const int No = 17039369;
            public const int Ok = 17039370;
        }
    }
}
