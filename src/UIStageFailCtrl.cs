/*
 * The stage failure banner, shown when the time or lives run out.
 */
public class UIStageFailCtrl : UIStageBannerCtrl
{
}
