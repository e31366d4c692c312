// A combat diorama on a boat's deck: dummies get wooden footsteps and boat damage applies.
public class DioramaBoat : Diorama
{
}
