/*
 * The stage clear banner, shown when the goal is reached.
 */
public class UIStageClearCtrl : UIStageBannerCtrl
{
}
