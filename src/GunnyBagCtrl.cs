/*
 * A gunny bag on the stage; the stage adds its amount to the bag count of its grade.
 */
public class GunnyBagCtrl : DropItemCtrl
{
}
